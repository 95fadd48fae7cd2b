/*
 * Resolves the system service public certificate path. The current OS picks a platform name, and
 * the path configured under System:<platform>:PublicCertificatePath is used when it is not blank;
 * otherwise a default path helper supplies it. For example, on Linux the key read is
 * System:Linux:PublicCertificatePath.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Runtime.InteropServices;
using static TALMEVIO.PersonalPrint.Service.IO.PathHelper;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

internal static class ConfigurationExtensions
{
    internal static string GetSystemServicePublicCertificatePath(this IConfiguration configuration)
    {
        var platformIdentifier = "";
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            platformIdentifier = "MacOS";
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            platformIdentifier = "Linux";
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            platformIdentifier = "Windows";
        }

        if (string.IsNullOrWhiteSpace(platformIdentifier))
        {
            // An OS other than these three fails here, before any configuration is read.
            throw new PlatformNotSupportedException();
        }

        var certPath = configuration.GetValue<string>($"System:{platformIdentifier}:PublicCertificatePath");
        if (!string.IsNullOrWhiteSpace(certPath))
        {
            return certPath;
        }

        return GetDefaultSystemServicePublicCertificatePath();
    }
}
