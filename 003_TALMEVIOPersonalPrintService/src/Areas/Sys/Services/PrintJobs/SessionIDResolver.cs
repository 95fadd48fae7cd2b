using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Net.TerminalServices;
using TALMEVIO.PersonalPrint.Service.Models.Print;

using WTS = TALMEVIO.Win32.TerminalServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

public class SessionIDResolver : ISessionIDResolver
{
    private readonly ILogger<SessionIDResolver> _logger;

    public SessionIDResolver(ILogger<SessionIDResolver> logger)
    {
        _logger = logger;
    }

    public string? ResolveSessionId(ManagedJob job)
    {
        string? sessionId = null;

        if (!string.IsNullOrEmpty(job.SessionId))
        {
            sessionId = job.SessionId;
        }
        else if (!string.IsNullOrEmpty(job.UserName))
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // query all 
                var sessions = WTS.QuerySessions(Win32.TerminalServices.QuerySessionsFlags.IncludeState);

                var resolvedUserSessions = sessions;

                var userName = job.UserName;

                if (string.IsNullOrEmpty(job.DomainUser))
                {
                    // no domain name, match just the user name
                    resolvedUserSessions = resolvedUserSessions.Where(s => job.UserName.Equals(s.User, StringComparison.OrdinalIgnoreCase)).ToList();
                }
                else
                {
                    // Swapping the logged name here means warnings and debug entries show the
                    // domain-qualified form that was actually compared.
                    userName = job.DomainUser;
                    // Example: DomainUser "CORP\alice" matches a session with Domain "corp" and
                    // User "Alice", since the session's parts are joined with a backslash before
                    // comparing.
                    resolvedUserSessions = resolvedUserSessions.Where(s => job.DomainUser.Equals($"{s.Domain}\\{s.User}", StringComparison.OrdinalIgnoreCase)).ToList();
                }

                switch (resolvedUserSessions.Count)
                {
                    case 0:
                        _logger.WithProperty("unresolvedUser", userName).LogWarning("No matching session ID found for user");
                        break;
                    case 1:
                        // safe to assume we resolved to a session
                        sessionId = resolvedUserSessions[0].SessionId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        _logger.WithProperty("resolvedUser", userName).WithProperty("sessionId", sessionId).LogDebug("Resolved user to session");
                        break;
                    // With two or more matches no session is chosen, so sessionId stays null.
                    default:
                        _logger.WithProperty("unresolvedUser", userName)
                               .LogCritical("Multiple session IDs found for user name");
                        break;
                }
            }
            else
            {
                sessionId = job.UserName;
            }
        }

        return sessionId;
    }
}
