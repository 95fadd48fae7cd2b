/*
 * Color choices for confirmation buttons; None is the zero default.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared
{
    public enum ConfirmationButtonColor
    {
        None,
        Primary,
        Secondary,
        Success,
        Danger,
        Warning,
        Info
    }
}
