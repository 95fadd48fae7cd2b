/*
 * Declares the device mode record twice with the same field order. DEVMODE marshals its two name
 * fields as UTF-16 character arrays. DEVMODEA has no StructLayout attribute, so it falls back to
 * sequential layout and ANSI characters. Because the names are inline arrays, the two structs
 * differ in byte size, and a caller must pick the one that matches the Unicode or ANSI API it
 * calls.
 */
using System;
using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct DEVMODE
{
    internal const int CCHDEVICENAME = 32;
    internal const int CCHFORMNAME = 32;

    /// <summary>
    /// SizeConst 32 counts characters including the terminator, so longer device names are cut to
    /// 31 characters.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
    public string dmDeviceName;
    public short dmSpecVersion;
    public short dmDriverVersion;
    public short dmSize;
    public short dmDriverExtra;
    /// <summary>
    /// The dmFields bits mark which of the following members hold meaningful values.
    /// </summary>
    public DeviceModeFields dmFields;

    public DeviceModeOrientation dmOrientation;
    public short dmPaperSize;
    public short dmPaperLength;
    public short dmPaperWidth;
    public short dmScale;
    public short dmCopies;
    public short dmDefaultSource;
    public short dmPrintQuality;
    public DeviceModeColor dmColor;

    public DeviceModeDuplex dmDuplex;
    public short dmYResolution;
    public short dmTTOption;
    public DeviceModeCollate dmCollate;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
    public string dmFormName;
    public short dmLogPixels;
    public short dmBitsPerPel;
    public Int32 dmPelsWidth;
    public Int32 dmPelsHeight;
    public Int32 dmNup;
    public Int32 dmDisplayFrequency;
    public Int32 dmICMMethod;
    public Int32 dmICMIntent;
    public Int32 dmMediaType;
    public Int32 dmDitherType;
    public Int32 dmReserved1;
    public Int32 dmReserved2;
    public Int32 dmPanningWidth;
    public Int32 dmPanningHeight;
};

/// <summary>
/// Without StructLayout the C# defaults apply, giving sequential layout and ANSI strings, with one
/// byte for each name character.
/// </summary>
internal struct DEVMODEA
{
    internal const int CCHDEVICENAME = 32;
    internal const int CCHFORMNAME = 32;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
    public string dmDeviceName;
    public short dmSpecVersion;
    public short dmDriverVersion;
    public short dmSize;
    public short dmDriverExtra;
    public DeviceModeFields dmFields;

    public DeviceModeOrientation dmOrientation;
    public short dmPaperSize;
    public short dmPaperLength;
    public short dmPaperWidth;
    public short dmScale;
    public short dmCopies;
    public short dmDefaultSource;
    public short dmPrintQuality;
    public DeviceModeColor dmColor;

    public DeviceModeDuplex dmDuplex;
    public short dmYResolution;
    public short dmTTOption;
    public DeviceModeCollate dmCollate;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
    public string dmFormName;
    public short dmLogPixels;
    public short dmBitsPerPel;
    public Int32 dmPelsWidth;
    public Int32 dmPelsHeight;
    public Int32 dmNup;
    public Int32 dmDisplayFrequency;
    public Int32 dmICMMethod;
    public Int32 dmICMIntent;
    public Int32 dmMediaType;
    public Int32 dmDitherType;
    public Int32 dmReserved1;
    public Int32 dmReserved2;
    public Int32 dmPanningWidth;
    public Int32 dmPanningHeight;
}
