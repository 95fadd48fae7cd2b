/*
 * Confirmation button kinds: None is zero, followed by Yes, No, Ok and Cancel.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared
{
    public enum ConfirmationButtonType
    {
        None,
        Yes,
        No,
        Ok,
        Cancel
    }
    
}
