/*
 * Job sort orders; PrintTimeNewest is the zero default.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared
{
    public enum JobSortMethod
    {
        PrintTimeNewest, PrintTimeOldest, DocumentName
    }
}
