using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Cryptography;

public static class HybridEncryption
{
    /// <summary>
    /// 
    /// Uses the supplied <see cref="SymmetricAlgorithm"/> (e.g. Aes) to encrypt the <param name="inStream"></param> using the supplied <param name="wrapKey"></param> to encrypt
    /// the symmetric key, the key, IV, and encrypted data are then write to the <param name="outStream"></param> 
    /// 
    /// </summary>
    /// <param name="wrapKey"> A function used to encrypt the symmetric key, the matching unwrap function decrypts it again when decrypting </param>
    public static async Task EncryptAsync(Func<byte[], Task<byte[]>> wrapKey,
                                          SymmetricAlgorithm symmetric,
                                          Stream             inStream,
                                          Stream             outStream,
                                          CancellationToken  cancellationToken = default)
    {
        //    +-------------------------------+
        //    |  Header (8 bytes)             |
        //    |  [key_len][iv_len]            |
        //    +-------------------------------+
        //    | Encrypted symmetric key       |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Initialization Vector (IV)    |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Encrypted data payload        |
        //    | (encrypted by symmetric key)  |
        //    +-------------------------------+

        using ICryptoTransform transform = symmetric.CreateEncryptor();

        int    blockSize = symmetric.BlockSize / 8;
        int    bufferLen = Math.Max(blockSize, 8);
        byte[] buffer    = ArrayPool<byte>.Shared.Rent(bufferLen);

        try
        {
            byte[] encryptedKey = await wrapKey(symmetric.Key).ConfigureAwait(false);

            // Write encrypted key length and encrypted key 
            WriteUInt32InNativeByteOrder(buffer.AsSpan()[..sizeof(uint)], (uint)encryptedKey.Length);
            WriteUInt32InNativeByteOrder(buffer.AsSpan()[sizeof(uint)..(sizeof(uint) * 2)], (uint)symmetric.IV.Length);

            await outStream.WriteAsync(buffer.AsMemory()[..(sizeof(uint) * 2)], cancellationToken).ConfigureAwait(false);

            // Write encrypted symmetric key
            await outStream.WriteAsync(encryptedKey, cancellationToken).ConfigureAwait(false);

            // Write initialization vector 
            await outStream.WriteAsync(symmetric.IV, cancellationToken).ConfigureAwait(false);

            // Write encrypted data 
            var cryptoStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write, leaveOpen: true);
            await using (cryptoStream.ConfigureAwait(false))
            {
                int len;
                while ((len = await inStream.ReadAsync(buffer.AsMemory(0, blockSize), cancellationToken).ConfigureAwait(false)) != 0)
                {
                    await cryptoStream.WriteAsync(buffer.AsMemory(0, len), cancellationToken).ConfigureAwait(false);
                }

                await cryptoStream.FlushAsync(cancellationToken).ConfigureAwait(false);
            }
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }

    /// <summary>
    /// 
    /// Uses the supplied <see cref="SymmetricAlgorithm"/> (e.g. Aes) to encrypt the <param name="inStream"></param> using the supplied <param name="wrapKey"></param> to encrypt
    /// the symmetric key, the key, IV, and encrypted data are then write to the <param name="outStream"></param> 
    /// 
    /// </summary>
    /// <param name="wrapKey"> A function used to encrypt the symmetric key, the matching unwrap function decrypts it again when decrypting </param>
    public static void Encrypt(Func<byte[], byte[]> wrapKey,
                               SymmetricAlgorithm   symmetric,
                               Stream               inStream,
                               Stream               outStream)
    {
        //    +-------------------------------+
        //    |  Header (8 bytes)             |
        //    |  [key_len][iv_len]            |
        //    +-------------------------------+
        //    | Encrypted symmetric key       |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Initialization Vector (IV)    |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Encrypted data payload        |
        //    | (encrypted by symmetric key)  |
        //    +-------------------------------+

        using ICryptoTransform transform = symmetric.CreateEncryptor();

        int    blockSize = symmetric.BlockSize / 8;
        int    bufferLen = Math.Max(blockSize, 8);
        byte[] buffer    = ArrayPool<byte>.Shared.Rent(bufferLen);

        try
        {
            byte[] encryptedKey = wrapKey(symmetric.Key);

            // Write encrypted key length and encrypted key 
            WriteUInt32InNativeByteOrder(buffer.AsSpan()[..sizeof(uint)], (uint)encryptedKey.Length);
            WriteUInt32InNativeByteOrder(buffer.AsSpan()[sizeof(uint)..(sizeof(uint) * 2)], (uint)symmetric.IV.Length);

            outStream.Write(buffer.AsSpan()[..(sizeof(uint) * 2)]);

            // Write encrypted symmetric key
            outStream.Write(encryptedKey);

            // Write initialization vector 
            outStream.Write(symmetric.IV);

            // Write encrypted data 
            using var cryptoStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write, leaveOpen: true);

            int len;
            while ((len = inStream.Read(buffer.AsSpan(0, blockSize))) != 0)
            {
                cryptoStream.Write(buffer.AsSpan(0, len));
            }

            cryptoStream.Flush();
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }
    
    /// <summary>
    /// 
    /// Use the supplied symmetric algorithm to decrypt the data from the <param name="inStream"></param> and writes it to the <param name="outStream"></param>,
    /// uses the supplied unwrapKey function to decrypt the encrypted symmetric key part of the encrypted data.
    /// 
    /// </summary>
    /// <exception cref="HybridEncryptionException"> Thrown when the encrypted data cannot be read or decrypted </exception>
    public static async Task DecryptAsync(Func<byte[], Task<byte[]>> unwrapKey,
                                          SymmetricAlgorithm         symmetric,
                                          Stream                     inStream,
                                          Stream                     outStream,
                                          int                        maxEncryptedKeyLength = 2048,
                                          CancellationToken          cancellationToken     = default)
    {
        //    +-------------------------------+
        //    |  Header (8 bytes)             |
        //    |  [key_len][iv_len]            |
        //    +-------------------------------+
        //    | Encrypted symmetric key       |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Initialization Vector (IV)    |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Encrypted data payload        |
        //    | (encrypted by symmetric key)  |
        //    +-------------------------------+
        
        int blockSize = symmetric.BlockSize / 8;
        int bufferLen = Math.Max(Math.Max(blockSize, maxEncryptedKeyLength), 8);

        byte[] buffer = ArrayPool<byte>.Shared.Rent(bufferLen);

        try
        {
            var read = await FillAsync(buffer.AsMemory()[..(sizeof(uint)*2)], inStream, cancellationToken).ConfigureAwait(false);

            if (read < sizeof(uint))
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadSymmetricKeyLength, "Failed to read symmetric key length");
            }

            if (read < sizeof(uint) * 2)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadIvLength, "Failed to read IV length");
            }

            var keyLength = ReadUInt32InNativeByteOrder(buffer.AsSpan()[..sizeof(uint)]);
            var ivLength  = ReadUInt32InNativeByteOrder(buffer.AsSpan()[sizeof(uint)..(sizeof(uint) * 2)]);

            if (keyLength > maxEncryptedKeyLength)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.InvalidSymmetricKeyLength, "Symmetric key length exceeds maximum allowed length");
            }

            if (ivLength > blockSize)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.InvalidIvLength, "IV length exceeds the maximum allowed length");
            }

            byte[] decryptedKey;

            read = await FillAsync(buffer.AsMemory()[..(int)keyLength], inStream, cancellationToken).ConfigureAwait(false);
            if (read != keyLength)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadSymmetricKey, "Failed to read symmetric key");
            }

            try
            {
                decryptedKey = await unwrapKey(buffer.AsMemory()[..(int)keyLength].ToArray()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToDecryptSymmetricKey, "Failed to decrypt symmetric key", ex);
            }

            read = await FillAsync(buffer.AsMemory()[..(int)ivLength], inStream, cancellationToken).ConfigureAwait(false);
            if (read != ivLength)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadIv, "Failed to read IV");
            }

            try
            {
                using ICryptoTransform transform = symmetric.CreateDecryptor(decryptedKey, buffer.AsSpan()[..(int)ivLength].ToArray());

                var cryptoStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write, leaveOpen: true);
                await using (cryptoStream.ConfigureAwait(false))
                {
                    int length;
                    while( (length = await inStream.ReadAsync(buffer.AsMemory()[..blockSize], cancellationToken).ConfigureAwait(false)) != 0)
                    {
                        await cryptoStream.WriteAsync(buffer.AsMemory()[..length], cancellationToken).ConfigureAwait(false);
                    }

                    await cryptoStream.FlushAsync(cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToDecryptData, "Failed to decrypt data using symmetric algorithm", ex);
            }
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }
    
    /// <summary>
    /// 
    /// Use the supplied symmetric algorithm to decrypt the data from the <param name="inStream"></param> and writes it to the <param name="outStream"></param>,
    /// uses the supplied unwrapKey function to decrypt the encrypted symmetric key part of the encrypted data.
    /// 
    /// </summary>
    /// <exception cref="HybridEncryptionException"> Thrown when the encrypted data cannot be read or decrypted </exception>
    public static void Decrypt(Func<byte[], byte[]> unwrapKey,
        SymmetricAlgorithm         symmetric,
        Stream                     inStream,
        Stream                     outStream,
        int                        maxEncryptedKeyLength = 2048)
    {
        //    +-------------------------------+
        //    |  Header (8 bytes)             |
        //    |  [key_len][iv_len]            |
        //    +-------------------------------+
        //    | Encrypted symmetric key       |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Initialization Vector (IV)    |
        //    | (variable size)               |
        //    +-------------------------------+
        //    | Encrypted data payload        |
        //    | (encrypted by symmetric key)  |
        //    +-------------------------------+
        
        int blockSize = symmetric.BlockSize / 8;
        int bufferLen = Math.Max(Math.Max(blockSize, maxEncryptedKeyLength), 8);

        byte[] buffer = ArrayPool<byte>.Shared.Rent(bufferLen);

        try
        {
            var read = Fill(buffer.AsSpan()[..(sizeof(uint)*2)], inStream);

            if (read < sizeof(uint))
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadSymmetricKeyLength, "Failed to read symmetric key length");
            }

            if (read < sizeof(uint) * 2)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadIvLength, "Failed to read IV length");
            }

            var keyLength = ReadUInt32InNativeByteOrder(buffer.AsSpan()[..sizeof(uint)]);
            var ivLength  = ReadUInt32InNativeByteOrder(buffer.AsSpan()[sizeof(uint)..(sizeof(uint) * 2)]);

            if (keyLength > maxEncryptedKeyLength)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.InvalidSymmetricKeyLength, "Symmetric key length exceeds maximum allowed length");
            }

            if (ivLength > blockSize)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.InvalidIvLength, "IV length exceeds the maximum allowed length");
            }

            read = Fill(buffer.AsSpan()[..(int)keyLength], inStream);
            if (read != keyLength)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadSymmetricKey, "Failed to read symmetric key");
            }

            byte[] decryptedKey;
            try
            {
                decryptedKey = unwrapKey(buffer.AsSpan()[..(int)keyLength].ToArray());
            }
            catch (Exception ex)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToDecryptSymmetricKey, "Failed to decrypt symmetric key", ex);
            }

            read = Fill(buffer.AsSpan()[..(int)ivLength], inStream);
            if (read != ivLength)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToReadIv, "Failed to read IV");
            }

            try
            {
                using ICryptoTransform transform = symmetric.CreateDecryptor(decryptedKey, buffer.AsSpan()[..(int)ivLength].ToArray());

                using var cryptoStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write, leaveOpen: true);

                int length;
                while( (length = inStream.Read(buffer.AsSpan()[..blockSize])) != 0)
                {
                    cryptoStream.Write(buffer.AsSpan()[..length]);
                }

                cryptoStream.Flush();
            }
            catch (Exception ex)
            {
                throw new HybridEncryptionException(HybridEncryptionErrorType.FailedToDecryptData, "Failed to decrypt data using symmetric algorithm", ex);
            }
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }
    
    /// <summary>
    /// 
    /// Uses the supplied AES256-CBC to encrypt the <param name="inStream"></param> using the supplied <param name="wrapKey"></param> to encrypt
    /// the symmetric key, the key, IV, and encrypted data are then write to the <param name="outStream"></param> 
    /// 
    /// </summary>
    /// <param name="wrapKey"> A function used to encrypt the symmetric key, the matching unwrap function decrypts it again when decrypting </param>
    public static async Task EncryptWithAes256Async(Func<byte[], Task<byte[]>> wrapKey,
                                                    Stream             inStream,
                                                    Stream             outStream,
                                                    CancellationToken  cancellationToken = default)
    {
        using Aes symmetric = CreateAes256();
        await EncryptAsync(wrapKey, symmetric, inStream, outStream, cancellationToken).ConfigureAwait(false);
    }
    
    /// <summary>
    /// 
    /// Uses AES256-CBC to decrypt the <param name="inStream"></param> using the supplied <param name="unwrapKey"></param> to decrypt
    /// the symmetric key, the decrypted data is then written to the <param name="outStream"></param> 
    /// 
    /// </summary>
    /// <param name="unwrapKey"> A function used to decrypt the encrypted symmetric key </param>
    public static async Task DecryptWithAes256Async(Func<byte[], Task<byte[]>> unwrapKey,
                                                    Stream             inStream,
                                                    Stream             outStream,
                                                    int maxEncryptedKeyLength = 2048,
                                                    CancellationToken  cancellationToken = default)
    {
        using Aes symmetric = CreateAes256();
        await DecryptAsync(unwrapKey, symmetric, inStream, outStream, maxEncryptedKeyLength, cancellationToken).ConfigureAwait(false);
    }
    
    /// <summary>
    /// 
    /// Uses the supplied AES256-CBC to encrypt the <param name="inStream"></param> using the supplied <param name="wrapKey"></param> to encrypt
    /// the symmetric key, the key, IV, and encrypted data are then write to the <param name="outStream"></param> 
    /// 
    /// </summary>
    /// <param name="wrapKey"> A function used to encrypt the symmetric key, the matching unwrap function decrypts it again when decrypting </param>
    public static void EncryptWithAes256(Func<byte[], byte[]> wrapKey,
                                         Stream               inStream,
                                         Stream               outStream)
    {
        using Aes symmetric = CreateAes256();
        Encrypt(wrapKey, symmetric, inStream, outStream);
    }
    
    /// <summary>
    /// 
    /// Uses AES256-CBC to decrypt the <param name="inStream"></param> using the supplied <param name="unwrapKey"></param> to decrypt
    /// the symmetric key, the decrypted data is then written to the <param name="outStream"></param> 
    /// 
    /// </summary>
    /// <param name="unwrapKey"> A function used to decrypt the encrypted symmetric key </param>
    public static void DecryptWithAes256(Func<byte[], byte[]> unwrapKey,
                                         Stream               inStream,
                                         Stream               outStream,
                                         int maxEncryptedKeyLength = 2048)
    {
        using Aes symmetric = CreateAes256();
        Decrypt(unwrapKey, symmetric, inStream, outStream, maxEncryptedKeyLength);
    }
    
    /// <summary>
    /// Creates the AES 256 CBC algorithm used as the default symmetric algorithm
    /// </summary>
    static Aes CreateAes256()
    {
        var aes = Aes.Create();
        aes.KeySize     = 256;
        aes.BlockSize   = 128;
        aes.Mode        = CipherMode.CBC;

        return aes;
    }

    static uint ReadUInt32InNativeByteOrder(ReadOnlySpan<byte> source)
    {
        if (BitConverter.IsLittleEndian)
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(source);
        }
        else
        {
            return BinaryPrimitives.ReadUInt32BigEndian(source);
        }
    }

    static void WriteUInt32InNativeByteOrder(Span<byte> destination, uint value)
    {
        if (BitConverter.IsLittleEndian)
        {
            BinaryPrimitives.WriteUInt32LittleEndian(destination, value);
        }
        else
        {
            BinaryPrimitives.WriteUInt32BigEndian(destination, value);
        }
    }

    static async Task<int> FillAsync(Memory<byte> buffer, Stream stream, CancellationToken cancellationToken = default)
    {
        try
        {
            return await stream.ReadAtLeastAsync(buffer, buffer.Length, false, cancellationToken);
        }
        catch (EndOfStreamException)
        {
            return 0;
        }
    }
    
    static int Fill(Span<byte> buffer, Stream stream)
    {
        try
        {
            return stream.ReadAtLeast(buffer, buffer.Length, false);
        }
        catch (EndOfStreamException)
        {
            return 0;
        }
    }
}

public class HybridEncryptionException : Exception
{
    public HybridEncryptionException(HybridEncryptionErrorType type, string message) : base(message)
    {
        ErrorType = type;
    }

    public HybridEncryptionException(HybridEncryptionErrorType type, string message, Exception innerException) : base(message, innerException)
    {
        ErrorType = type;
    }

    public HybridEncryptionErrorType ErrorType { get; }
}
