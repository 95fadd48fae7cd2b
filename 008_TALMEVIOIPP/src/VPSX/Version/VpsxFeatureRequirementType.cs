/*
 * Two-valued enum: Required is zero, so it is the default value.
 */
namespace TALMEVIO.IPP.VPSX.Version;

public enum VpsxFeatureRequirementType
{
    Required,
    Optional
}
