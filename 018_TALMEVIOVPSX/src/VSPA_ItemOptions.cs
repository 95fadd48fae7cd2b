/*
 * Bit flags on a uint. Only one bit is defined, and None is 0.
 */
namespace TALMEVIO.VPSX;

[Flags]
public enum VSPA_ItemOptions : uint
{
    None = 0,
    OverrideTerminalDefault = 1,
}
