using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace TALMEVIO.Cryptography;

/// <summary>
/// Provides basic cryptographic services (protect/unprotect) for encryption
/// </summary>
public static class ByteArrayCipher
{
    const int KeySize = 256;
    const int KeyLength = 32;
    const int BlockSize = 128;
    const int BlockLength = 16;
    const int DerivationIterations = 1000;

    /// <summary>
    ///
    /// Create a highly-encrypted (AES) byte-string from unencrypted data and a shared key
    ///
    /// </summary>
    /// <param name="unprotectedData"> Raw input bytes </param>
    /// <param name="key"> Key to use for encryption </param>
    /// <returns> Encrypted byte array </returns>
    public static byte[] Protect(byte[] unprotectedData, byte[] key)
    {
        byte[] keyEntropy = GenerateRandomBitsOfEntropy(KeySize);
        byte[] ivEntropy = GenerateRandomBitsOfEntropy(BlockSize);

        using Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, keyEntropy, DerivationIterations, HashAlgorithmName.SHA1);
        byte[] encryptionKey = rfc2898DeriveBytes.GetBytes(KeyLength);

        using Aes symmetricKey = Aes.Create();

        symmetricKey.BlockSize = BlockSize;
        symmetricKey.Mode = CipherMode.CBC;
        symmetricKey.Padding = PaddingMode.PKCS7;

        using ICryptoTransform encryptor = symmetricKey.CreateEncryptor(encryptionKey, ivEntropy);
        using MemoryStream memoryStream = new MemoryStream();
        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
        {
            cryptoStream.Write(unprotectedData, 0, unprotectedData.Length);
        }

        return keyEntropy
            .Concat(ivEntropy)
            .Concat(memoryStream.ToArray())
            .ToArray();
    }


    /// <summary>
    ///
    /// Derives the original unencrypted data from encrypted bytes and a shared key
    ///
    /// </summary>
    /// <param name="protectedData"> Encrypted bytes </param>
    /// <param name="key"> Key to use for decryption </param>
    /// <returns> Decrypted byte array </returns>
    public static byte[] Unprotect(byte[] protectedData, byte[] key)
    {
        byte[] keyEntropy = protectedData.Take(KeyLength).ToArray();
        byte[] ivEntropy = protectedData.Skip(KeyLength).Take(BlockLength).ToArray();
        byte[] input = protectedData.Skip(KeyLength + BlockLength).Take(protectedData.Length - KeyLength - BlockLength).ToArray();

        using Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, keyEntropy, DerivationIterations, HashAlgorithmName.SHA1);
        byte[] decryptionKey = rfc2898DeriveBytes.GetBytes(KeyLength);

        using Aes symmetricKey = Aes.Create();

        symmetricKey.BlockSize = BlockSize;
        symmetricKey.Mode = CipherMode.CBC;
        symmetricKey.Padding = PaddingMode.PKCS7;

        using ICryptoTransform decryptor = symmetricKey.CreateDecryptor(decryptionKey, ivEntropy);
        using MemoryStream memoryStream = new MemoryStream(input);

        using CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

        var output = new byte[input.Length];
        var read = 0;

        while (read < output.Length)
        {
            int chunk = cryptoStream.Read(output, read, input.Length - read);
            if (chunk == 0)
            {
                break;
            }
            read += chunk;
        }
        
        return output.Take(read).ToArray();
    }
        
    
    /// <summary>
    ///
    /// Helper function to generate an entropy bit string
    ///
    /// </summary>
    /// <param name="bits"> Number of bits in the output string </param>
    /// <returns> String of randomised bits </returns>
    static byte[] GenerateRandomBitsOfEntropy(int bits)
    {
        if (bits % 8 != 0)
        {
            throw new ArgumentException("Bit size must be evenly divisible by 8 (byte)", nameof(bits));
        }

        var bytes = new byte[bits / 8];

        RandomNumberGenerator.Create().GetBytes(bytes);

        return bytes;
    }
}
