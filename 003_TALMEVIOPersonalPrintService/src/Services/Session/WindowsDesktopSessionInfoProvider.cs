/*
 * Gathers details of the Windows user that the service process runs as: the process's session
 * number, user and domain names, user principal name, and group names read from the process token.
 * GetSessionInfoAsync calls the private helpers one after another and wraps the result in a
 * completed task. Each helper catches its own exceptions, so one failure leaves a fallback or null
 * in that field instead of failing the whole call. The logger is the only shared state.
 */
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Versioning;
using System.Security.Principal;
using Microsoft.Extensions.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Services.Session;
using TALMEVIO.OIDC;
using System.Linq;
using System.Collections.Generic;
using TALMEVIO.Win32;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Services.Session;

/// <summary>
/// Provides user session information for Windows desktop environments.
/// </summary>
/// <remarks>
/// Creates a new WindowsDesktopSessionInfoProvider instance.
/// </remarks>
/// <param name="logger">Logger instance for diagnostic information</param>
[SupportedOSPlatform("windows")]
public class WindowsDesktopSessionInfoProvider(ILogger<WindowsDesktopSessionInfoProvider> logger) : IDesktopSessionInfoProvider
{
    private readonly ILogger<WindowsDesktopSessionInfoProvider> _logger = logger;


    /// <summary>
    /// Gets a human consumabale session ID for the current user
    /// </summary>
    private static string GetSessionId()
    {
        try
        {
            // The Windows session number of this process, formatted with the invariant culture so
            // the text is the same under any locale.
            int currentSessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
            return currentSessionId.ToString(CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            // If we can't get the session ID, fall back to username
            return Environment.UserName;
        }
    }

    public Task<UserServiceSessionInfo> GetSessionInfoAsync()
    {
        // Because each helper handles its own errors, UserPrincipalName and GroupMembership can be
        // null while the other fields are still filled.
        var sessionInfo = new UserServiceSessionInfo
        {
            SessionId = GetSessionId(),
            UserName = Environment.UserName,
            DomainUser = Environment.UserDomainName + "\\" + Environment.UserName,
            UserPrincipalName = GetUserPrincipalName(),
            GroupMembership = GetUserGroups()
        };

        // No work here is asynchronous, so the info is returned as an already completed task.
        return Task.FromResult(sessionInfo);
    }

    private string? GetUserPrincipalName()
    {
        try
        {
            return UserName.GetUserName(ExtendedNameFormat.NameUserPrincipal);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not determine a User Principal Name");
            return null;
        }
    }

    private List<string>? GetUserGroups()
    {
        try
        {
            var groups = UserGroup.GetCurrentUserGroups();
            // Only Group and Alias entries become names, while groupCount below counts every
            // entry, including dropped ones.
            var groupNames = groups.Where(g => g.Use == SidNameUse.Group || g.Use == SidNameUse.Alias).Select(g => g.Name).ToList();

            _logger
            .WithProperty("userName", Environment.UserName)
            .WithProperty("groupCount", groups.Count)
            .LogDebug("Determined group membership based on process token");

            // The three per-group projections are built only when trace logging is on.
            if (_logger.IsEnabled(LogLevel.Trace))
            {
                _logger.WithProperty("groupSIDs", groups.Select(g => g.SID))
                    .WithProperty("groupNames", groups.Select(g => g.Name))
                    .WithProperty("groupUses", groups.Select(g => g.Use))
                    .LogTrace("Group membership details");
            }

            // Check for any errors in the group collection
            bool hasErrors = groups.Any(g => g.Use == SidNameUse.Unknown);
            // Unknown entries are logged as an error, yet the filtered names are still returned.
            if (hasErrors)
            {
                _logger.LogError("Failed to retrieve SID attributes");
            }

            return groupNames;
        }
        catch (Exception ex)
        {
            // An exception yields null, which differs from an empty list when the token holds no
            // matching groups.
            _logger.LogWarning(ex, "Could not determine user group membership from process token");
            return null;
        }
    }


}
