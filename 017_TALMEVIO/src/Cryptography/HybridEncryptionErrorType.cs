/*
 * Lists error kinds: a bad asymmetric algorithm, unreadable or invalid key or IV lengths and
 * values, and failed decryption.
 */
namespace TALMEVIO.Cryptography
{
    public enum HybridEncryptionErrorType
    {
        InvalidAsymmetricAlgorithm,
        FailedToReadSymmetricKeyLength,
        FailedToReadIvLength,
        InvalidSymmetricKeyLength,
        InvalidIvLength,
        FailedToReadSymmetricKey,
        FailedToReadIv,
        FailedToDecryptSymmetricKey,
        FailedToDecryptData,
    }
}
