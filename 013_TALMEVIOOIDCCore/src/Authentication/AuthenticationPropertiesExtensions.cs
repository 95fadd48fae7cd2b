/*
 * Keeps a signed-in user's authentication ticket in an encrypted file and exposes it as
 * authentication state. The state provider caches the ticket in memory, loads it through a storage
 * provider when the cache is empty, and writes or clears it through the same provider. The file
 * storage provider stores a ticket as serialized bytes, Base64-encoded, then encrypted, and
 * reverses those steps on read before checking the result with a validator. Login and logout
 * changes run the registered event handlers before raising the state-changed event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC.Core.Config;
using TALMEVIO.OIDC.Cryptography;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.OIDC.Core.Authentication
{
    public static class AuthenticationPropertiesExtensions
    {
        public static string? GetAccessToken(this AuthenticationProperties properties)
        {
            return properties.GetTokenValue("access_token");
        }

        public static string? GetRefreshToken(this AuthenticationProperties properties)
        {
            return properties.GetTokenValue("refresh_token");
        }

        /// <summary>
        /// A ticket with no expiry set counts as not expired; otherwise it is expired once
        /// ExpiresUtc is earlier than the current UTC time.
        /// </summary>
        public static bool IsExpired(this AuthenticationProperties properties)
        {
            return properties.ExpiresUtc != null && properties.ExpiresUtc < DateTimeOffset.UtcNow;
        }
    }

    /// <summary>
    /// Accepts every ticket, so with this validator the file provider never deletes a ticket for
    /// being invalid.
    /// </summary>
    public class DefaultTicketValidator : ITicketValidator
    {
        public Task<bool> IsValidAsync(AuthenticationTicket ticket)
        {
            return Task.FromResult(true);
        }
    }

    public class FileTicketStorageProvider : ITicketStorageProvider
    {
        private readonly string _configPath;
        private readonly ILogger<FileTicketStorageProvider> _logger;
        private readonly ITicketProtector _ticketProtector;
        private readonly ITicketValidator _ticketValidator;

        public FileTicketStorageProvider(ILogger<FileTicketStorageProvider> logger, ITicketProtector ticketProtector,
            ITokenPath tokenPath, ITicketValidator ticketValidator)
        {
            _logger = logger;
            _ticketProtector = ticketProtector;
            _ticketValidator = ticketValidator;
            // Construction fails when the configured path is null, so every later file operation
            // has a path to use.
            _configPath = tokenPath.GetTokenPath() ?? throw new ArgumentNullException(nameof(tokenPath));
        }

        public async Task<AuthenticationTicket?> ReadTicketAsync()
        {
            using var loggingScope = _logger
                .WithProperty("path", _configPath)
                .BeginScope();

            // Any failure below, such as in decryption, Base64 decoding or deserialization, is
            // logged and turned into a null result instead of being thrown.
            try
            {
                _logger.LogTrace("Reading the authentication ticket file");
                if (!File.Exists(_configPath))
                {
                    _logger.LogTrace("The authentication ticket file does not exist");
                    return null;
                }

                var stream = await File.ReadAllTextAsync(_configPath);
                var decryptedTicketResult = await _ticketProtector.DecryptAsync(stream);

                // Decryption yields the Base64 text written by WriteTicketAsync, which is decoded
                // back into the serialized ticket bytes.
                var ticketBytes = Convert.FromBase64String(decryptedTicketResult.PlainText);
                var ticket = TicketSerializer.Default.Deserialize(ticketBytes);
                if (ticket is null)
                {
                    return default;
                }

                // A ticket the validator rejects is removed from disk so it is not read again.
                if (!await _ticketValidator.IsValidAsync(ticket))
                {
                    _logger.WithProperty("path", _configPath).LogWarning("Deleting invalid authentication ticket");
                    File.Delete(_configPath);
                    return default;
                }

                // When the file was decrypted with an older key, the same Base64 text is encrypted
                // again with the current key and the file is overwritten; a failure there is only
                // logged and the ticket is still returned.
                if (decryptedTicketResult.IsUsingCurrentKey) return ticket;

                try
                {
                    stream = await _ticketProtector.EncryptAsync(decryptedTicketResult.PlainText);
                    await File.WriteAllTextAsync(_configPath, stream);
                    _logger.WithProperty("path", _configPath)
                        .LogDebug("Authentication ticket rewritten using current encryption key");
                }
                catch (Exception exception)
                {
                    _logger.WithProperty("path", _configPath)
                        .LogWarning(exception, "Failed to rewrite authentication ticket using current encryption key");
                }

                return ticket;
            }
            catch (Exception exception)
            {
                _logger.WithProperty("path", _configPath)
                    .LogError(exception, "Failed to read the authentication ticket file");
                return default;
            }
        }

        /// <summary>
        /// Reverses ReadTicketAsync: serialize, Base64-encode, encrypt, then overwrite the file.
        /// Errors are not caught here and reach the caller.
        /// </summary>
        public async Task WriteTicketAsync(AuthenticationTicket ticket)
        {
            _logger.WithProperty("path", _configPath).LogTrace("Writing authentication ticket");
            var serialized = Convert.ToBase64String(TicketSerializer.Default.Serialize(ticket));
            var encrypted = await _ticketProtector.EncryptAsync(serialized);
            await File.WriteAllTextAsync(_configPath, encrypted);
        }

        public Task ClearTicketAsync()
        {
            // A missing file is not an error, so clearing twice does nothing the second time.
            if (!File.Exists(_configPath)) return Task.CompletedTask;

            _logger.WithProperty("path", _configPath).LogTrace("Deleting authentication ticket file");
            File.Delete(_configPath);
            return Task.CompletedTask;
        }
    }

    public class PersistentAuthenticationStateProvider : AuthenticationStateProvider
    {
        /// <summary>
        /// Static, so the cached ticket is shared by every instance of this provider in the
        /// process, while the semaphore guarding it belongs to each instance.
        /// </summary>
        private static AuthenticationTicket? _ticket;
        private readonly IEnumerable<IAuthenticationStateEventHandler> _eventHandlers;
        private readonly ILogger<PersistentAuthenticationStateProvider> _logger;
        /// <summary>
        /// Allows one get, set or clear at a time on this instance; it is not reentrant, which is
        /// why notifications run after it is released.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new(1, 1);
        private readonly ITicketStorageProvider _ticketStorageProvider;

        public PersistentAuthenticationStateProvider(
            IEnumerable<IAuthenticationStateEventHandler> eventHandlers,
            ILogger<PersistentAuthenticationStateProvider> logger,
            ITicketStorageProvider ticketStorageProvider)
        {
            _eventHandlers = eventHandlers;
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _ticketStorageProvider = ticketStorageProvider;
        }

        public void Dispose()
        {
            _semaphore.Dispose();
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var ticket = await GetAuthenticationTicketAsync();
            // No ticket gives a principal with an empty identity, which reports itself as not
            // authenticated.
            return ticket == null
                ? new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()))
                : new AuthenticationState(ticket.Principal);
        }

        public async Task<AuthenticationTicket?> GetAuthenticationTicketAsync()
        {
            await _semaphore.WaitAsync();
            using var scope = _logger
                .WithProperty("authAction", "get")
                .BeginScope();

            AuthenticationTicket? loggedInTicket = null;
            var loggedOut = false;

            try
            {
                // Once a ticket is cached, storage is not read again until the ticket is cleared,
                // so later changes to the file are not picked up.
                if (_ticket != null)
                {
                    _logger.LogTrace("Using cached authentication ticket");
                    return _ticket;
                }

                _logger.LogTrace("Reading stored authentication ticket");
                var loadedTicket = await _ticketStorageProvider.ReadTicketAsync();
                if (loadedTicket is null)
                {
                    if (_ticket is not null)
                    {
                        _logger.LogInformation("Clearing authentication ticket");
                        _ticket = null;
                        loggedOut = true;
                    }

                    return null;
                }

                // Recorded so the finally block raises a login notification, which happens each
                // time a ticket is loaded from storage into an empty cache.
                loggedInTicket = loadedTicket;
                _ticket = loadedTicket;
                return _ticket;
            }
            finally
            {
                // The semaphore is released before notifying so handlers that call back into this
                // provider do not wait on it forever.
                _semaphore.Release();

                if (loggedInTicket != null)
                    await NotifyLoggedInAsync(loggedInTicket);

                if (loggedOut)
                    await NotifyLoggedOutAsync();
            }
        }

        public async Task SetAuthenticationTicketAsync(AuthenticationTicket ticket, bool notifyChanges = true)
        {
            await _semaphore.WaitAsync();

            // Notifies only when the user looks different: authentication status, authentication
            // type or name changed. Example: with nothing cached each left side is null, which
            // differs from a signed-in ticket's true, so the first set notifies; setting a
            // refreshed ticket with the same name and type does not.
            var shouldNotify = notifyChanges &&
                               (_ticket?.Principal.Identity?.IsAuthenticated != ticket.Principal.Identity
                                   ?.IsAuthenticated ||
                                _ticket?.Principal.Identity?.AuthenticationType !=
                                ticket.Principal.Identity?.AuthenticationType ||
                                _ticket?.Principal.Identity?.Name != ticket.Principal.Identity?.Name);

            using var scope = _logger
                .WithProperty("authStateAction", "set")
                .WithProperty("notifyAuthChanged", shouldNotify)
                .BeginScope();

            try
            {
                // The cache is updated before the write, so if the write throws the cache keeps
                // the new ticket, the finally block still notifies, and the exception then reaches
                // the caller.
                _ticket = ticket;

                await _ticketStorageProvider.WriteTicketAsync(ticket);
            }
            finally
            {
                _semaphore.Release();

                if (shouldNotify)
                    await NotifyLoggedInAsync(ticket);
            }
        }

        public async Task ClearAuthenticationTicketAsync()
        {
            await _semaphore.WaitAsync();
            using var scope = _logger
                .WithProperty("authAction", "clear")
                .BeginScope();

            try
            {
                await _ticketStorageProvider.ClearTicketAsync();
                _ticket = null;
            }
            finally
            {
                _semaphore.Release();
            }

            // Runs outside the finally block, so the logout notification is raised only when
            // clearing succeeded, and it is raised even if no ticket was stored.
            await NotifyLoggedOutAsync();
        }

        private async Task NotifyLoggedInAsync(AuthenticationTicket ticket)
        {
            // Callers notify from finally blocks, so this exception replaces any exception already
            // leaving them.
            if (ticket.Principal == null)
            {
                throw new InvalidOperationException("Cannot notify logged in - ticket principal is null");
            }

            // The logged name falls back to the preferred_username claim when the identity has no
            // name.
            _logger
                .WithProperty("isAuthenticated", ticket.Principal.Identity?.IsAuthenticated)
                .WithProperty("name", ticket.Principal.Identity?.Name ?? ticket.Principal?.Claims
                    .FirstOrDefault(c => c.Type == "preferred_username")?.Value)
                .WithProperty("type", ticket.Principal?.Identity?.AuthenticationType)
                .LogDebug("Notifying of login authentication state change");

            // Handlers run one at a time in enumeration order; an exception from one is logged and
            // skipped so the remaining handlers and the state-changed event still run.
            foreach (var eventHandler in _eventHandlers)
            {
                try
                {
                    await eventHandler.OnLoggingInAsync(ticket);
                }
                catch (Exception e)
                {
                    _logger
                        .WithProperty("eventHandler", eventHandler.GetType().Name)
                        .LogError(e, "Unhandled error in authentication state change event handler");
                }
            }

            NotifyAuthenticationStateChanged(
                Task.FromResult(new AuthenticationState(ticket.Principal)));
        }

        private async Task NotifyLoggedOutAsync()
        {
            _logger.LogDebug("Notifying of logout authentication state change");

            foreach (var eventHandler in _eventHandlers)
            {
                try
                {
                    await eventHandler.OnLoggingOutAsync();
                }
                catch (Exception e)
                {
                    _logger
                        .WithProperty("eventHandler", eventHandler.GetType().Name)
                        .LogError(e, "Unhandled error in authentication state change event handler");
                }
            }

            // An identity with no authentication type is unauthenticated, so listeners see a
            // signed-out user.
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(new ClaimsPrincipal(
                new[]
                {
                    new ClaimsIdentity()
                }))));
        }
    }

    /// <summary>
    /// Called by the state provider before it raises the state-changed event; exceptions thrown
    /// here are logged, not propagated.
    /// </summary>
    public interface IAuthenticationStateEventHandler
    {
        Task OnLoggingInAsync(AuthenticationTicket ticket);
        Task OnLoggingOutAsync();
    }

    public interface ITicketStorageProvider
    {
        Task<AuthenticationTicket?> ReadTicketAsync();

        Task WriteTicketAsync(AuthenticationTicket ticket);

        Task ClearTicketAsync();
    }

    /// <summary>
    /// Returning false makes the file storage provider delete the stored ticket and report none.
    /// </summary>
    public interface ITicketValidator
    {
        Task<bool> IsValidAsync(AuthenticationTicket ticket);
    }
}
