/*
 * Pairs the chosen confirmation button type with an arbitrary data object.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared;

public class ConfirmationDialogEventArgs
{
    public ConfirmationButtonType Option { get; init; }
    public object Data { get; init; }
}
