/*
 * Maps confirmation-dialog enums to CSS class strings. Button types and colors become Bootstrap
 * btn-* classes, and dialog sizes become modal-dialog-container-* classes.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared;

internal static class ConfirmationDialogExtensions
{
    /// <summary>
    /// Yes, Ok and any unlisted type get btn-primary. No is styled as danger and Cancel as
    /// secondary.
    /// </summary>
    public static string GetBootstrapButtonClass(this ConfirmationButtonType type)
    {
        return type switch
        {
            ConfirmationButtonType.Yes => "btn-primary",
            ConfirmationButtonType.No => "btn-danger",
            ConfirmationButtonType.Ok => "btn-primary",
            ConfirmationButtonType.Cancel => "btn-secondary",
            _ => "btn-primary"
        };
    }
    
    /// <summary>
    /// Unlike the button-type overload, an unlisted color yields an empty string, so a caller that
    /// concatenates the result adds no color class.
    /// </summary>
    public static string GetBootstrapButtonClass(this ConfirmationButtonColor color)
    {
        return color switch
        {
            ConfirmationButtonColor.Primary => "btn-primary",
            ConfirmationButtonColor.Secondary => "btn-secondary",
            ConfirmationButtonColor.Success => "btn-success",
            ConfirmationButtonColor.Danger => "btn-danger",
            ConfirmationButtonColor.Warning => "btn-warning",
            _ => string.Empty
        };
    }
    
    /// <summary>
    /// An unlisted size returns an empty string, which leaves only whatever base classes the caller
    /// already applies.
    /// </summary>
    public static string ToCssString(this DialogSize size)
    {
        return size switch
        {
            DialogSize.Small => "modal-dialog-container-small",
            DialogSize.Medium => "modal-dialog-container-medium",
            DialogSize.Large => "modal-dialog-container-large",
            DialogSize.Full => "modal-dialog-container-full",
            DialogSize.Right => "modal-dialog-container-right",
            DialogSize.Embedded => "modal-dialog-container-embedded",
            _ => string.Empty
        };
    }
}
