/*
 * Configuration sections, with Authority first at zero and Done last at eight.
 */
namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public enum ConfigSection
    {
        Authority, Gateway, Audit, ServerX, Director, LoginIdType, SingleSignOn, Advanced, Done
    }
}
