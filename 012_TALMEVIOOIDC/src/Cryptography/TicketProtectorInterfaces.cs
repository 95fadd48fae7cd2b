/*
 * Defines the key-set contract and separate encrypt and decrypt interfaces; ITicketProtector joins
 * both, so one class such as StringCipherTicketProtector can fill either role.
 */
using System.Threading.Tasks;

namespace TALMEVIO.OIDC.Cryptography
{
    public interface IStringCipherTicketProtectorKeySet
    {
        string CurrentKey { get; }
        string[] AdditionalKeys { get; }
    }
    
    public interface ITicketEncryptor
    {
        Task<string> EncryptAsync(string plainText);
    }
    
    public interface ITicketDecryptor
    {
        Task<TicketDecryptionResult> DecryptAsync(string cipherText);
    }

    public interface ITicketProtector : ITicketEncryptor, ITicketDecryptor
    {
    }
}
