using System.Security.Cryptography;
using TALMEVIO.PersonalPrint.Service.IO;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// The key the persisted sign-in ticket (auth.cfg) is encrypted with: 256 random bits, created
/// once per user and kept beside the ticket in a file only the user can read.
/// </summary>
public static class TicketUtils
{
    private const string KeyFileName = "auth.key";

    private static readonly object KeyLock = new();

    public static string GetDefaultKey()
    {
        var path = Path.Join(PathHelper.GetPersonalPrintManagerLocalAppDataPath(), KeyFileName);

        lock (KeyLock)
        {
            if (File.Exists(path))
            {
                var existing = File.ReadAllText(path).Trim();
                if (existing.Length > 0)
                {
                    return existing;
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            var key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            File.WriteAllText(path, key);
            if (!OperatingSystem.IsWindows())
            {
                File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            }

            return key;
        }
    }

    /// <summary>
    /// Earlier keys a ticket may still be encrypted with; a per-user key has none.
    /// </summary>
    public static string[] GetAlternateKeys() => [];
}
