using System;
using System.Security.Cryptography;
using System.Text;

namespace TALMEVIO.Cryptography;

/// <summary>
/// Provides a simplified API for encrypting/decrypting strings
/// </summary>
public static class StringCipher
{
    /// <summary>
    /// 
    /// Encrypts the given unprotected text into a Base64 string representation
    /// 
    /// </summary>
    /// <param name="unprotectedText"> Text to encrypt </param>
    /// <param name="key"> Key to use in the encryption </param>
    /// <param name="encoding"> Character encoding, uses UTF8 if not specified </param>
    /// <returns> Base64 string representation of the encrypted string </returns>
    public static string Protect(string unprotectedText, byte[] key, Encoding? encoding = null)
    {
        encoding ??= Encoding.UTF8;
        return Convert.ToBase64String(ByteArrayCipher.Protect(encoding.GetBytes(unprotectedText), key));
    }
        
    public static string Protect(string unprotectedText, string key, Encoding? encoding = null)
    {
        encoding ??= Encoding.UTF8;
        return Protect(unprotectedText, encoding.GetBytes(key));
    }
        
    /// <summary>
    /// 
    /// Decrypts the given ciphertext using the supplied key
    /// 
    /// </summary>
    /// <param name="protectedText"> Text to decrypt in Base64 format </param>
    /// <param name="key"> Key to use in the decryption </param>
    /// <param name="encoding"> Character encoding, uses UTF8 if not specified </param>
    public static string Unprotect(string protectedText, byte[] key, Encoding? encoding = null)
    {
        encoding ??= Encoding.UTF8;
        return encoding.GetString(ByteArrayCipher.Unprotect(Convert.FromBase64String(protectedText), key));
    }
        
    public static string Unprotect(string protectedText, string key, Encoding? encoding = null)
    {
        encoding ??= Encoding.UTF8;
        return Unprotect(protectedText, encoding.GetBytes(key));
    }
}
