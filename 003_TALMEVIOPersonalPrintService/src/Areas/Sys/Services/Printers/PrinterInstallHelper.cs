using System.DirectoryServices.AccountManagement;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Identifies the current user as a printer install requestor.
/// </summary>
public static partial class PrinterInstallHelper
{
    /// <summary>
    /// DOMAIN\user on Windows, the login name elsewhere.
    /// </summary>
    public static string GetUsername()
        => OperatingSystem.IsWindows() ? WindowsIdentity.GetCurrent().Name : Environment.UserName;

    /// <summary>
    /// The name of the user's primary group; null when it cannot be determined.
    /// </summary>
    public static string? GetUserPrimaryGroup()
    {
        try
        {
            return OperatingSystem.IsWindows() ? GetWindowsPrimaryGroup() : GetPosixPrimaryGroup();
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// The user's principal name (user@domain) on Windows; null elsewhere or when unknown.
    /// </summary>
    public static string? GetUserPrincipalName()
    {
        if (!OperatingSystem.IsWindows())
        {
            return null;
        }

        try
        {
            return UserPrincipal.Current?.UserPrincipalName;
        }
        catch (Exception)
        {
            return null;
        }
    }

    [SupportedOSPlatform("windows")]
    private static string? GetWindowsPrimaryGroup()
    {
        using var identity = WindowsIdentity.GetCurrent();
        GetTokenInformation(identity.Token, TokenPrimaryGroup, IntPtr.Zero, 0, out var length);
        var buffer = Marshal.AllocHGlobal((int)length);
        try
        {
            if (!GetTokenInformation(identity.Token, TokenPrimaryGroup, buffer, length, out _))
            {
                return null;
            }

            // TOKEN_PRIMARY_GROUP holds a single pointer to the group's SID.
            var sid = new SecurityIdentifier(Marshal.ReadIntPtr(buffer));
            return sid.Translate(typeof(NTAccount)).Value;
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    private static string? GetPosixPrimaryGroup()
    {
        var group = getgrgid(getgid());
        // struct group starts with char *gr_name.
        return group == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(Marshal.ReadIntPtr(group));
    }

    /// <summary>
    /// TOKEN_INFORMATION_CLASS.TokenPrimaryGroup
    /// </summary>
    private const int TokenPrimaryGroup = 5;

    [LibraryImport("advapi32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static partial bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, IntPtr tokenInformation,
                                                    uint tokenInformationLength, out uint returnLength);

    [LibraryImport("libc")]
    private static partial uint getgid();

    [LibraryImport("libc")]
    private static partial IntPtr getgrgid(uint gid);
}
