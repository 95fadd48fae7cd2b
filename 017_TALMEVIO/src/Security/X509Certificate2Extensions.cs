/*
 * Ties the RSA hybrid encryption helpers and private-key lookup to certificates. The stream and
 * string methods take the certificate's RSA public key to encrypt and its RSA private key to
 * decrypt, and delegate to the AES-256 hybrid extensions. The string pair also applies an encoding
 * (UTF-8 by default) and Base64. The key-location helpers work on Windows only:
 * GetPrivateKeyFilename obtains the private key through TryGetPrivateKey and reads its container
 * or key name. GetPrivateKeyPath then looks for a file of that name in the machine and user crypto
 * key folders.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.Security
{
    public static class X509Certificate2Extensions
    {
        public static Task EncryptWithAES256HybridAsync(this X509Certificate2 cert, Stream inStream, Stream outStream)
        {
            // GetRSAPublicKey returns null for a non-RSA certificate; the extension still runs on
            // null, and its type check throws HybridEncryptionException.
            return cert.GetRSAPublicKey().EncryptWithAes256HybridAsync(inStream, outStream);
        }

        public static void EncryptWithAES256Hybrid(this X509Certificate2 cert, Stream inStream, Stream outStream)
        {
            cert.GetRSAPublicKey().EncryptWithAes256Hybrid(inStream, outStream);
        }
        
        public static Task DecryptWithAES256HybridAsync(this X509Certificate2 cert, Stream inStream, Stream outStream)
        {
            return cert.GetRSAPrivateKey().DecryptWithAes256HybridAsync(inStream, outStream);
        }
        
        public static void DecryptWithAES256Hybrid(this X509Certificate2 cert, Stream inStream, Stream outStream)
        {
            cert.GetRSAPrivateKey().DecryptWithAes256Hybrid(inStream, outStream);
        }

        public static string EncryptStringInBase64(this X509Certificate2 cert, string plainText, Encoding encoding = null)
        {
            // The whole hybrid output, header and ciphertext, is Base64-encoded;
            // DecryptStringInBase64 must be given the same encoding to get the text back.
            var plainBytes = (encoding ?? Encoding.UTF8).GetBytes(plainText);
            using (var inStream = new MemoryStream(plainBytes))
            using (var outStream = new MemoryStream())
            {
                cert.GetRSAPublicKey().EncryptWithAes256Hybrid(inStream, outStream);
                return Convert.ToBase64String(outStream.ToArray());
            }
        }
        
        public static string DecryptStringInBase64(this X509Certificate2 cert, string encryptedBase64, Encoding encoding = null)
        {
            // Invalid Base64 throws FormatException before any decryption starts.
            var encryptedBytes = Convert.FromBase64String(encryptedBase64);
            using (var inStream = new MemoryStream(encryptedBytes))
            using (var outStream = new MemoryStream())
            {
                cert.GetRSAPrivateKey().DecryptWithAes256Hybrid(inStream, outStream);
                return (encoding ?? Encoding.UTF8).GetString(outStream.ToArray());
            }
        }
        
        /// <summary>
        /// Attempts to determine the path to the private key file for a PKI certificate
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetPrivateKeyPath(this X509Certificate2 cert)
        {
            // Extract the filename
            var fn = GetPrivateKeyFilename(cert);

            // Search order decides the result: the machine folders first, then each per-user RSA
            // subfolder, then the user Keys folder, and the first existing file wins.
            var directories = new System.Collections.Generic.List<string>();
            // Get the machine-specific folders to search...
            directories.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Microsoft", "Crypto", "RSA", "MachineKeys"));
            directories.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Microsoft", "Crypto", "Keys"));

            // Get the user specific folders to search
            try { directories.AddRange(Directory.GetDirectories(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Crypto", "RSA"))); } catch (DirectoryNotFoundException) { }
            try { directories.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Crypto", "Keys")); } catch (DirectoryNotFoundException) { }
            
            foreach (var dir in directories)
            {
                var fqfn = Path.Combine(dir, fn);
                if (File.Exists(fqfn))
                    return fqfn;
            }
            // Reached when no folder holds the file, including when the user RSA folder did not
            // exist and was skipped.
            throw new X509KeyNotFoundException("Could not find private key file directory for filename: " + fn);
        }

        public static bool TryGetPrivateKey(this X509Certificate2 cert, out AsymmetricAlgorithm algorithm)
        {
            algorithm = null;
            if (!cert.HasPrivateKey)
                return false;

            try
            {
                // The cast gives both operands of ?? a common type, so either an RSA key or,
                // failing that, an ECDsa key can be returned.
                algorithm = (AsymmetricAlgorithm)cert.GetRSAPrivateKey() ?? cert.GetECDsaPrivateKey();
                return algorithm != null;
            }
            catch (Exception)
            {
                // If the first attempt throws, the same RSA-then-ECDsa lookup is tried once more
                // step by step, and a second exception yields false.
                try
                {
                    algorithm = cert.GetRSAPrivateKey();
                    if (algorithm == null)
                        algorithm = cert.GetECDsaPrivateKey();
                    return algorithm != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Attempts to retrieve the private key filename for the certificate
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        public static string GetPrivateKeyFilename(this X509Certificate2 cert)
        {
            // Checks run in this order: platform, presence of a private key, then access to it;
            // each failure throws rather than returning null.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                throw new PlatformNotSupportedException();
            if (!cert.HasPrivateKey)
                throw new X509KeyNotFoundException("The certificate does not have a private key.");

            AsymmetricAlgorithm privateKey;
            if (!TryGetPrivateKey(cert, out privateKey))
                throw new X509KeyNotFoundException("Cannot access the private key to determine location.");

            string result = null;
            // CryptoAPI keys expose their container name directly.
            if (privateKey is RSACryptoServiceProvider)
                result = ((RSACryptoServiceProvider)privateKey).CspKeyContainerInfo.UniqueKeyContainerName;
            else if (privateKey is DSACryptoServiceProvider)
                result = ((DSACryptoServiceProvider)privateKey).CspKeyContainerInfo.UniqueKeyContainerName;
            else if (privateKey != null)
                result = privateKey.GetType().GetProperty("Key")?.GetValue(privateKey)?.GetType().GetProperty("UniqueName")?.GetValue(privateKey.GetType().GetProperty("Key").GetValue(privateKey))?.ToString();
            

            // Other key types, such as RSACng, are read by reflection through a Key object's
            // UniqueName property; a missing property or an empty name ends here with an
            // exception.
            if (string.IsNullOrEmpty(result))
                throw new X509KeyNotFoundException("Could not determine filename of the private key.");
            return result;
        }
    }
}
