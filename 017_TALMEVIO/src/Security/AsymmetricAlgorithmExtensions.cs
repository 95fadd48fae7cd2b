/*
 * Adds RSA hybrid encryption to any AsymmetricAlgorithm. Every public method first checks that the
 * key is an RSA instance. It then hands HybridEncryption a callback that either wraps a symmetric
 * key with the RSA public key or unwraps it with the private key, and HybridEncryption does all
 * the stream reading and writing. The async methods adapt the synchronous RSA call with
 * Task.FromResult, and the decrypt methods also pass the RSA modulus size in bytes. A key of the
 * wrong type, or null, is rejected with HybridEncryptionException before either stream is touched.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Cryptography;

namespace TALMEVIO.Security
{
    public static class AsymmetricAlgorithmExtensions
    {
        public static async Task EncryptWithHybridAsync(this AsymmetricAlgorithm publicKey, SymmetricAlgorithm symmetric, Stream inStream, Stream outStream, CancellationToken cancellationToken = default(CancellationToken))
        {
            ThrowIfNotRsaForEncryption(publicKey);
            // Task.FromResult fits the synchronous RSA wrap into the task-returning callback, so
            // the wrapping itself runs synchronously when HybridEncryption invokes it.
            await HybridEncryption.EncryptAsync(decryptedKey => Task.FromResult(WrapKeyWithRsa(publicKey, decryptedKey)), symmetric, inStream, outStream, cancellationToken).ConfigureAwait(false);
        }

        public static async Task EncryptWithAes256HybridAsync(this AsymmetricAlgorithm publicKey, Stream inStream, Stream outStream, CancellationToken cancellationToken = default(CancellationToken))
        {
            ThrowIfNotRsaForEncryption(publicKey);
            // No SymmetricAlgorithm is passed here, unlike EncryptWithHybridAsync, so the AES-256
            // settings come from HybridEncryption.EncryptWithAes256Async.
            await HybridEncryption.EncryptWithAes256Async(decryptedKey => Task.FromResult(WrapKeyWithRsa(publicKey, decryptedKey)), inStream, outStream, cancellationToken).ConfigureAwait(false);
        }

        public static async Task DecryptWithHybridAsync(this AsymmetricAlgorithm privateKey, SymmetricAlgorithm symmetric, Stream inStream, Stream outStream, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The RSA returned here is used only for its key size; the unwrap callback still takes
            // the original privateKey reference.
            var rsa = ThrowIfNotRsaForDecryption(privateKey);
            await HybridEncryption.DecryptAsync(encryptedKey => Task.FromResult(UnwrapKeyWithRsa(privateKey, encryptedKey)), symmetric, inStream, outStream, GetMaxEncryptedKeySize(rsa), cancellationToken).ConfigureAwait(false);
        }

        public static async Task DecryptWithAes256HybridAsync(this AsymmetricAlgorithm privateKey, Stream inStream, Stream outStream, CancellationToken cancellationToken = default(CancellationToken))
        {
            var rsa = ThrowIfNotRsaForDecryption(privateKey);
            await HybridEncryption.DecryptWithAes256Async(encryptedKey => Task.FromResult(UnwrapKeyWithRsa(privateKey, encryptedKey)), inStream, outStream, GetMaxEncryptedKeySize(rsa), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// These are blocking counterparts of the four async methods: the same type check and the
        /// same wrap and unwrap helpers, with the callbacks returning bytes directly.
        /// </summary>
        public static void EncryptWithHybrid(this AsymmetricAlgorithm publicKey, SymmetricAlgorithm symmetric, Stream inStream, Stream outStream)
        {
            ThrowIfNotRsaForEncryption(publicKey);
            HybridEncryption.Encrypt(decryptedKey => WrapKeyWithRsa(publicKey, decryptedKey), symmetric, inStream, outStream);
        }

        public static void EncryptWithAes256Hybrid(this AsymmetricAlgorithm publicKey, Stream inStream, Stream outStream)
        {
            ThrowIfNotRsaForEncryption(publicKey);
            HybridEncryption.EncryptWithAes256(decryptedKey => WrapKeyWithRsa(publicKey, decryptedKey), inStream, outStream);
        }

        public static void DecryptWithHybrid(this AsymmetricAlgorithm privateKey, SymmetricAlgorithm symmetric, Stream inStream, Stream outStream)
        {
            var rsa = ThrowIfNotRsaForDecryption(privateKey);
            HybridEncryption.Decrypt(encryptedKey => UnwrapKeyWithRsa(privateKey, encryptedKey), symmetric, inStream, outStream, GetMaxEncryptedKeySize(rsa));
        }

        public static void DecryptWithAes256Hybrid(this AsymmetricAlgorithm privateKey, Stream inStream, Stream outStream)
        {
            var rsa = ThrowIfNotRsaForDecryption(privateKey);
            HybridEncryption.DecryptWithAes256(encryptedKey => UnwrapKeyWithRsa(privateKey, encryptedKey), inStream, outStream, GetMaxEncryptedKeySize(rsa));
        }

        private static void ThrowIfNotRsaForEncryption(AsymmetricAlgorithm alg)
        {
            // A null key also fails the is test, so a certificate whose GetRSAPublicKey returned
            // null ends up with this exception too.
            if (!(alg is RSA))
                throw new HybridEncryptionException(HybridEncryptionErrorType.InvalidAsymmetricAlgorithm, "Hybrid encryption is only supported with RSA keys");
        }

        private static RSA ThrowIfNotRsaForDecryption(AsymmetricAlgorithm alg)
        {
            var rsa = alg as RSA;
            if (!(alg is RSA))
                throw new HybridEncryptionException(HybridEncryptionErrorType.InvalidAsymmetricAlgorithm, "Hybrid decryption is only supported with RSA keys");
            return rsa;
        }

        private static byte[] WrapKeyWithRsa(this AsymmetricAlgorithm rsaKey, byte[] plainTextKey)
        {
            // OAEP padding is used, so the wrapped key is as long as the RSA modulus, e.g. 256
            // bytes for a 2048-bit key, whatever the symmetric key length.
            var RSAExFormatter = new RSAOAEPKeyExchangeFormatter(rsaKey);
            return RSAExFormatter.CreateKeyExchange(plainTextKey, rsaKey.GetType());
        }

        private static byte[] UnwrapKeyWithRsa(this AsymmetricAlgorithm rsaKey, byte[] encryptedKey)
        {
            var RSADExFormatter = new RSAOAEPKeyExchangeDeformatter(rsaKey);
            // Throws CryptographicException when the data was not wrapped for this key pair or has
            // been altered.
            return RSADExFormatter.DecryptKeyExchange(encryptedKey);
        }

        private static int GetMaxEncryptedKeySize(this RSA rsa)
        {
            // Key size in bits divided by 8 gives the modulus length, which equals the length of
            // any OAEP-wrapped key: 2048 / 8 = 256.
            return rsa.KeySize / 8;
        }
    }
}
