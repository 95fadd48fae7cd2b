/*
 * Returns the current Windows user's group names, computed once and cached for the lifetime of the
 * instance. The first caller reads the user's groups, keeps only entries of group or alias type,
 * and stores their names. Later calls return the cached list without taking the lock. If reading
 * fails, the error is logged, the cache stays null, that call returns null, and the next call
 * tries again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Win32;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security
{
    /// <summary>
    /// Obtains group membership of the current Windows user
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class WindowsGroupMembershipProvider : IGroupMembershipProvider
    {
        private readonly ILogger _logger;
        private List<string> _membership;
        private readonly object _lock = new();

        /// <summary>
        /// Constructor
        /// </summary>
        public WindowsGroupMembershipProvider(ILogger<WindowsGroupMembershipProvider> logger)
        {
            _logger = logger;
        }

        /// <inheritdoc />
        public Task<IEnumerable<string>> GetGroupMembershipAsync() => Task.FromResult(GetIfNeeded());

        private IEnumerable<string> GetIfNeeded()
        {
            // Fast path that skips the lock. The field is assigned only after the full list is
            // built, so a non-null value is always complete.
            if (_membership != null)
            {
                return _membership;
            }

            var updated = false;
            lock (_lock)
            {
                // Checked again under the lock, so concurrent first callers read the groups only
                // once.
                if (_membership == null)
                {
                    try
                    {
                        var userGroups = UserGroup.GetCurrentUserGroups();
                        
                        // considering user groups only for now 
                        _membership = userGroups
                            .Where(g => g.Use == SidNameUse.Group || g.Use == SidNameUse.Alias)
                            .Select(g => g.Name)
                            .ToList();
                        
                        // Only the thread that filled the cache sets this flag, so the debug log
                        // below is written once and outside the lock.
                        updated = true;
                    }
                    catch (System.Exception ex)
                    {
                        _logger.LogError(ex, "Failed to determine group membership");
                    }
                }
            }

            if (updated)
            {
                _logger.WithProperty("groupCount", (object)_membership.Count)
                    .WithProperty("groups", _membership)
                    .WithProperty("userName", Environment.UserName)
                    .LogDebug("Determined group membership for user based on access token");
            }

            // Null when the lookup failed and no earlier call succeeded.
            return _membership;
        }
    }
}
