namespace TALMEVIO.Win32.Print;

/// <summary>
/// The fMode flags of DocumentProperties (DM_IN_BUFFER, DM_IN_PROMPT, DM_OUT_BUFFER). With None
/// the call returns the size of the printer's DEVMODE.
/// </summary>
[Flags]
internal enum DevModeFlags : uint
{
    None = 0,
    OutBuffer = 0x00000002,
    InPrompt = 0x00000004,
    InBuffer = 0x00000008,
}
