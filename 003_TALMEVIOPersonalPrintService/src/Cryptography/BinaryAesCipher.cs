/*
 * Encrypts a byte array with AES under the given key and returns the ciphertext. The key length in
 * bytes times eight sets the key size, so a 32-byte key selects AES-256.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace TALMEVIO.PersonalPrint.Service.Cryptography;

internal static class BinaryAesCipher
{
    internal static byte[] Encrypt(byte[] data, byte[] key)
    {
        using Aes aes = Aes.Create();
        aes.KeySize = key.Length * 8;
        aes.Key = key;
        aes.IV = new byte[16];

        ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

        using MemoryStream ms = new();
        using CryptoStream cryptStream = new(ms, encryptor, CryptoStreamMode.Write);        
        using BinaryWriter sw = new(cryptStream);

        sw.Write(data);
        // Writes the final padded block into the memory stream; without it, ToArray would miss the
        // last block.
        cryptStream.FlushFinalBlock();
        byte[] encrypted = ms.ToArray();
        return encrypted;
    }
}
