/*
 * Stores the key set for StringCipherTicketProtector: the current key plus any keys passed after
 * it, which become an empty array, not null, when none are given.
 */
namespace TALMEVIO.OIDC.Cryptography
{
    public class DefaultStringCipherTicketProtectorKeySet : IStringCipherTicketProtectorKeySet
    {
        public DefaultStringCipherTicketProtectorKeySet(string key, params string[] additionalKeys)
        {
            CurrentKey = key;
            AdditionalKeys = additionalKeys;
        }

        public string CurrentKey { get; }
        public string[] AdditionalKeys { get; }
    }

}
