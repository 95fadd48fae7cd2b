/*
 * Sets which workstations an action applies to; AllWorkstations is the zero default.
 */
namespace TALMEVIO.Migration.WebApi.Models.Configuration
{
    public enum WorkstationActionCoverage
    {
        AllWorkstations = 0,
        SpecificWorkstations = 1,
        NoWorkstations = 2
    }
}
