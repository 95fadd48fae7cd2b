namespace TALMEVIO.Win32;

internal static class MiscConstants
{
    /// <summary>
    /// NERR_Success and NO_ERROR, the success status of the network management functions.
    /// </summary>
    internal const int NoError = 0;
}
