namespace TALMEVIO.Win32;

/// <summary>
/// The INF_STYLE_* values of SetupOpenInfFile.
/// </summary>
[Flags]
internal enum INFSTYLE : uint
{
    INF_STYLE_NONE = 0x00000000,
    INF_STYLE_OLDNT = 0x00000001,
    INF_STYLE_WIN4 = 0x00000002,
    INF_STYLE_CACHE_ENABLE = 0x00000010,
    INF_STYLE_CACHE_DISABLE = 0x00000020,
    INF_STYLE_CACHE_IGNORE = 0x00000040,
}
