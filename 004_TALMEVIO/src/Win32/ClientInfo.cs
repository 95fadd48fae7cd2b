/*
 * Sequential Unicode layout of a remote desktop client's details, packed to 4 bytes for
 * marshalling from native memory. Each ByValTStr field is an inline, fixed-size character array,
 * so the field order and sizes must match the native structure exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// Remote desktop client information.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
public struct ClientInfo
{
    /// <summary>
    /// SizeConst counts characters including the terminator, so a longer string is cut to SizeConst
    /// minus one characters.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
    public string ClientName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 18)]
    public string Domain;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
    public string UserName;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
    public string WorkDirectory;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
    public string InitialProgram;
    public EncryptionLevel EncryptionLevel;
    public AddressFamily ClientAddressFamily;
    /// <summary>
    /// Fixed at 31 ushort entries; ClientAddressFamily says how to read them.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
    public ushort[] ClientAddress;
    public ushort HRes;
    public ushort VRes;
    public ColorDepth ColorDepth;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
    public string ClientDirectory;
    public UInt32 ClientBuildNumber;
    public UInt32 ClientHardwareId;
    public ushort ClientProductId;
    public ushort OutBufCountHost;
    public ushort OutBufCountClient;
    public ushort OutBufLength;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
    public string DeviceId;
}
