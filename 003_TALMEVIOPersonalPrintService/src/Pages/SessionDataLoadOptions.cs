/*
 * Whether a loaded session value is kept or removed; Unknown is zero.
 */
namespace TALMEVIO.PersonalPrint.Service.Pages
{
    public enum SessionDataLoadOptions
    {
        Unknown,
        DoNotRemoveValue,
        RemoveValue
    }
}
