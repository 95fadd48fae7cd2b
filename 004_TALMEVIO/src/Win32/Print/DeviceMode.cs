using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// A copy of a printer or job DEVMODE, taken from native memory so it stays valid after the
/// spooler buffer is freed. The driver's private data after the public fields is kept too.
/// </summary>
public class DeviceMode
{
    private static readonly int SizeOffset = Marshal.OffsetOf<DEVMODE>(nameof(DEVMODE.dmSize)).ToInt32();
    private static readonly int DriverExtraOffset = Marshal.OffsetOf<DEVMODE>(nameof(DEVMODE.dmDriverExtra)).ToInt32();
    private static readonly int FormNameOffset = Marshal.OffsetOf<DEVMODE>(nameof(DEVMODE.dmFormName)).ToInt32();

    private readonly DEVMODE _devMode;

    /// <summary>
    /// The public part (dmSize bytes) followed by the private part (dmDriverExtra bytes).
    /// </summary>
    private readonly byte[] _data;
    private readonly int _publicSize;

    /// <summary>
    /// Reads the DEVMODEW at the pointer. dmSize and dmDriverExtra decide how many bytes are copied,
    /// and a DEVMODE shorter than the current layout reads its missing fields as zero.
    /// </summary>
    public DeviceMode(IntPtr devModePtr)
    {
        _publicSize = (ushort)Marshal.ReadInt16(devModePtr, SizeOffset);
        var extraSize = (ushort)Marshal.ReadInt16(devModePtr, DriverExtraOffset);

        _data = new byte[_publicSize + extraSize];
        Marshal.Copy(devModePtr, _data, 0, _data.Length);

        var publicFields = new byte[Math.Max(_publicSize, Marshal.SizeOf<DEVMODE>())];
        Array.Copy(_data, publicFields, _publicSize);
        var pinned = GCHandle.Alloc(publicFields, GCHandleType.Pinned);
        try
        {
            _devMode = Marshal.PtrToStructure<DEVMODE>(pinned.AddrOfPinnedObject());
        }
        finally
        {
            pinned.Free();
        }
    }

    public DeviceModeOrientation Orientation => _devMode.dmOrientation;

    /// <summary>
    /// A DMPAPER_* code, for example 9 for A4.
    /// </summary>
    public short PaperSize => _devMode.dmPaperSize;

    public short Copies => _devMode.dmCopies;

    public DeviceModeColor Color => _devMode.dmColor;

    public DeviceModeDuplex Duplex => _devMode.dmDuplex;

    /// <summary>
    /// SHA-1 of the DEVMODE as upper-case hex, so two printers' settings can be compared. The
    /// public fields include the device and form names, which can each be left out (hashed as
    /// zeros); the driver's private data is hashed after the public fields.
    /// </summary>
    public string ComputeSHA1(bool includeDeviceName, bool includeFormName, bool includePublicFields, bool includeDriverExtra)
    {
        using var sha1 = IncrementalHash.CreateHash(HashAlgorithmName.SHA1);

        if (includePublicFields)
        {
            var publicFields = _data.AsSpan(0, _publicSize).ToArray();
            if (!includeDeviceName)
                Array.Clear(publicFields, 0, Math.Min(publicFields.Length, DEVMODE.CCHDEVICENAME * sizeof(char)));
            if (!includeFormName && publicFields.Length > FormNameOffset)
                Array.Clear(publicFields, FormNameOffset, Math.Min(publicFields.Length - FormNameOffset, DEVMODE.CCHFORMNAME * sizeof(char)));
            sha1.AppendData(publicFields);
        }

        if (includeDriverExtra)
            sha1.AppendData(_data, _publicSize, _data.Length - _publicSize);

        return Convert.ToHexString(sha1.GetHashAndReset());
    }
}
