/*
 * Error popup settings: the prompt off, at most one popup, extended messages off, and optional
 * custom extended text. The nested Defaults constants repeat these initial values.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class PrintingErrorPopupErrorConfiguration
{
    public bool DisplayPopupPrompt { get; set; }
    public int MaxErrorPopupCount { get; set; } = 1;
    public bool DisplayExtendedErrorMsgs { get; set; }

    public string? CustomExtendedErrorMsg { get; set; }

    internal static class Defaults
    {
        internal const bool DisplayPopupPrompt = false;
        internal const int MaxErrorPopupCount = 1;
        internal const bool DisplayExtendedErrorMsgs = false;
    }
}
