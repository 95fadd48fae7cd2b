/*
 * Lists the conversion kinds; an unset value is Unknown, which is zero.
 */
namespace TALMEVIO.IPP.VPSX.PPM;
public enum JobConversion
{
    Unknown = 0,
    Xps = 1,
    Pdf = 2
}
