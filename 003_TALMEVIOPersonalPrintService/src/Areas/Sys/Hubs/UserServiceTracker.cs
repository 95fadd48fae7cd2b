using TALMEVIO.PersonalPrint.Service.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;

/// <summary>
/// Provides functionality for tracking and managing user service sessions within the system.
/// </summary>
[Authorize("defaultPolicy")]
public class UserServiceTracker : IUserServiceTracker
{
    /// <summary>
    /// Keyed by session id. Each session keeps one entry, holding the connection id of its latest
    /// registration.
    /// </summary>
    private readonly ConcurrentDictionary<string, UserServiceSessionInfo> _sessions = new();

    /// <summary>
    /// Registers a new user session or updates an existing session with the specified context and session information.
    /// </summary>
    /// <remarks>If a session with the specified identifier already exists, its properties are updated with
    /// the new information. Otherwise, a new session is created.</remarks>
    /// <param name="context">The hub caller context containing the connection details for the user's connection.</param>
    /// <param name="session">The session information to register or update for the user. Cannot be null.</param>
    /// <returns>The registered or updated user service session information.</returns>
    public UserServiceSessionInfo RegisterOrUpdate(HubCallerContext context, UserServiceSessionInfo session)
    {
        // Set on the incoming object so a newly added entry already carries the connection id.
        session.ConnectionId = context.ConnectionId;
        // Returns the stored instance, either the passed session or the existing one updated in
        // place. Callers modify that instance directly.
        return _sessions.AddOrUpdate(session.SessionId, session, (_, existing) =>
        {
            existing.ConnectionId   = session.ConnectionId;
            existing.UserName       = session.UserName;
            existing.DomainUser     = session.DomainUser;
            existing.UserPrincipalName = session.UserPrincipalName;
            
            // Groups merge as a union. Groups are never removed, and a null incoming list keeps
            // the existing one.
            if (existing.GroupMembership is null)
            {
                existing.GroupMembership = session.GroupMembership;
            }
            else
            {
                foreach (var group in session.GroupMembership ?? [])
                {
                    if (!existing.GroupMembership.Exists(egroup => egroup == group))
                        existing.GroupMembership.Add(group); 
                }
            }
            
            // An empty incoming subject never clears a stored one.
            if (!string.IsNullOrEmpty(session.GatewaySubject) &&
                !session.GatewaySubject.Equals(existing.GatewaySubject))
                existing.GatewaySubject = session.GatewaySubject;
            
            // A null incoming time never clears a stored time.
            if (session.GatewayLoginTime is not null)
                existing.GatewayLoginTime = session.GatewayLoginTime;
            
            if (session.GatewayLogoffTime is not null)
                existing.GatewayLogoffTime = session.GatewayLogoffTime;
            
            return existing;
        });
    }

    /// <summary>
    /// Attempts to retrieve the session information associated with the specified session identifier.
    /// </summary>
    /// <param name="sessionId">The unique identifier of the session to look up.</param>
    /// <param name="session">When this method returns, contains the session information if the session is found; otherwise, null.</param>
    /// <returns>true if the session is found; otherwise, false.</returns>
    public bool TryGetSession(string sessionId, out UserServiceSessionInfo? session) => _sessions.TryGetValue(sessionId, out session);

    /// <summary>
    /// Unregisters the user session associated with the specified hub caller context.
    /// </summary>
    /// <param name="context">The hub caller context identifying the connection to unregister.</param>
    /// <returns>The session information associated with the unregistered session; otherwise, null if the session was not found.</returns>
    public UserServiceSessionInfo? Unregister(HubCallerContext context)
    {
        string? sessionId = null;
        // Linear scan over all sessions. The first entry whose connection id matches is taken.
        foreach (var kvp in _sessions)
        {
            if (context.ConnectionId.Equals(kvp.Value.ConnectionId))
            {
                sessionId = kvp.Key;
                break;
            }
        }
        if (sessionId == null)
            return null;
        // If another thread removed the entry first, TryRemove fails and null is returned.
        _sessions.TryRemove(sessionId, out var sessionInfo);
        return sessionInfo;
    }

    /// <summary>
    /// Determines whether the specified connection identifier is currently valid for an active session.
    /// </summary>
    /// <param name="connectionId">The connection identifier to validate. Cannot be null or empty.</param>
    /// <returns>true if the connection identifier matches an active session; otherwise, false.</returns>
    public bool IsConnectionIdStillValid(string connectionId) => _sessions.Values.Any(s => s.ConnectionId == connectionId);
}
