/*
 * Encrypts and decrypts ticket strings with StringCipher, and every encryption uses the key set's
 * current key. Decryption tries the current key first, then each additional key in array order.
 * TicketDecryptionResult reports whether the current key was the one that worked. If no key
 * decrypts, the caller gets a CryptographicException.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using TALMEVIO.Cryptography;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.OIDC.Cryptography
{
    public class StringCipherTicketProtector : ITicketProtector, ITicketEncryptor, ITicketDecryptor
    {
        private readonly IStringCipherTicketProtectorKeySet _keySet;
        private readonly ILogger<StringCipherTicketProtector> _logger;

        public StringCipherTicketProtector(IStringCipherTicketProtectorKeySet keySet, ILogger<StringCipherTicketProtector> logger)
        {
            _keySet = keySet ?? throw new ArgumentNullException(nameof(keySet));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public Task<string> EncryptAsync(string plainText)
        {
            return Task.FromResult(StringCipher.Protect(plainText, _keySet.CurrentKey));
        }

        public Task<TicketDecryptionResult> DecryptAsync(string cipherText)
        {
            try
            {
                return Task.FromResult(new TicketDecryptionResult(StringCipher.Unprotect(cipherText, _keySet.CurrentKey), true));
            }
            catch (CryptographicException)
            {
                // With no additional keys there is nothing to fall back to, so the
                // CryptographicException from the current key is rethrown unchanged.
                if (!_keySet.AdditionalKeys.Any())
                {
                    throw;
                }

                _logger.LogDebug("Could not decrypt ticket using current key, attempting additional keys");

                // The first additional key that decrypts wins, and its result is marked with
                // IsUsingCurrentKey set to false; a failing key is skipped silently.
                foreach (var key in _keySet.AdditionalKeys)
                {
                    try
                    {
                        var result = StringCipher.Unprotect(cipherText, key);
                        _logger.LogDebug("Ticket decrypted successfully using additional key");
                        return Task.FromResult(new TicketDecryptionResult(result, false));
                    }
                    catch (CryptographicException)
                    { }
                }

                // This bare throw sits in the outer catch, so it rethrows the exception from the
                // current-key attempt, not the one from the last additional key.
                throw;
            }
        }
    }
}
