namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

/// <summary>
/// Names shared by the UI wait notifier and the pages that report back to it.
/// </summary>
public static class UIConstants
{
    /// <summary>
    /// Event types a page can report for the URI it was opened with.
    /// </summary>
    public static class Events
    {
        /// <summary>
        /// The page was closed, with or without a result.
        /// </summary>
        public const string CLOSE = "close";
    }
}
