/*
 * Carries a decrypted ticket's plain text and a flag telling whether the current key decrypted it,
 * rather than an additional key.
 */
namespace TALMEVIO.OIDC.Cryptography
{
    public class TicketDecryptionResult
    {
        public string PlainText { get; }
        public bool IsUsingCurrentKey { get; }

        public TicketDecryptionResult(string plainText, bool isUsingCurrentKey)
        {
            PlainText = plainText;
            IsUsingCurrentKey = isUsingCurrentKey;
        }
    }
}
