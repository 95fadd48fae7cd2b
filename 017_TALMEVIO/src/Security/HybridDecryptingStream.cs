/*
 * Decrypts, as a read-only stream, data laid out as a 4-byte wrapped-key length, a 4-byte IV
 * length, the RSA-OAEP-wrapped symmetric key, the IV and then the ciphertext. The first Read or
 * ReadAsync parses that header, unwraps the key and builds a write-mode CryptoStream whose
 * plaintext lands in an in-memory buffer. Each later pass pulls at most one cipher block from the
 * source, pushes it through the CryptoStream and copies whatever plaintext comes out to the
 * caller. The sync and async paths share all state, so the header is parsed once whichever runs
 * first; writing, seeking and flushing throw.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Security
{
    public class HybridDecryptingStream : Stream
    {
        private readonly AsymmetricAlgorithm _privateKey;
        private readonly Stream _encryptedSource;
        /// <summary>
        /// Holds one ciphertext block of BlockSize / 8 bytes (16 for a 128-bit block); its length
        /// also caps the accepted IV length.
        /// </summary>
        private readonly byte[] _block;
        /// <summary>
        /// True only when this stream owns _symmetric, as with the two-argument constructor that
        /// creates its own Aes.
        /// </summary>
        private readonly bool _disposeAlgorithm;
        private SymmetricAlgorithm _symmetric;
        /// <summary>
        /// Stays null until the header has been read; both read methods use it as the test for
        /// whether setup has happened.
        /// </summary>
        private ICryptoTransform _transform = null;
        private CryptoStream _cryptoStream = null;
        private MemoryStream _cryptoOutput = null;
        /// <summary>
        /// Set after FlushFinalBlock runs at end of source; the next empty source read then ends
        /// the stream instead of flushing again.
        /// </summary>
        private bool _cryptoFlushed = false;

        public HybridDecryptingStream(AsymmetricAlgorithm privateKey, Stream encryptedSource)
            : this(privateKey, encryptedSource, GetDefaultSymmetricAlgorithm(), true)
        {
        }

        public HybridDecryptingStream(AsymmetricAlgorithm privateKey, Stream encryptedSource, SymmetricAlgorithm symmetric, bool disposeAlgorithm = false)
        {
            _privateKey = privateKey;
            _encryptedSource = encryptedSource;
            _disposeAlgorithm = disposeAlgorithm;
            _symmetric = symmetric;
            _block = new byte[_symmetric.BlockSize / 8];
        }

        private static SymmetricAlgorithm GetDefaultSymmetricAlgorithm()
        {
            var result = Aes.Create();
            result.KeySize = 256;
            result.BlockSize = 128;
            // Padding is left at the Aes default, PKCS7, so the last block's padding is removed
            // when FlushFinalBlock runs.
            result.Mode = CipherMode.CBC;
            return result;
        }

        public override void Flush()
        {
            throw new InvalidOperationException("Cannot flush stream");
        }

        private void ThrowIfInvalidHeaderLengths(int keyLength, int ivLength)
        {
            // The bounds come from the keys. A wrapped key cannot exceed the RSA modulus, e.g. 256
            // bytes for 2048 bits, and the IV cannot exceed one block, e.g. 16 bytes. Negative
            // values from a damaged header fail here before any array is allocated.
            if (keyLength < 0 || keyLength > _privateKey.KeySize / 8)
                throw new IOException("Invalid symmetric key length");
            if (ivLength < 0 || ivLength > _block.Length)
                throw new IOException("Invalid IV length");
        }
        
        private async Task InitTransFormAsync(CancellationToken cancellationToken)
        {
            if (_transform != null)
                return;

            // Read the symmetric key
            byte[] keyLengthBytes = new byte[4];
            byte[] ivLengthBytes = new byte[4];
            // Both lengths are Int32 values in the machine's byte order as BitConverter reads
            // them, and each must arrive whole from a single read call or an IOException is
            // thrown.
            if (await _encryptedSource.ReadAsync(keyLengthBytes, cancellationToken).ConfigureAwait(false) != keyLengthBytes.Length)
                throw new IOException("Failed to read symmetric key length");
            if (await _encryptedSource.ReadAsync(ivLengthBytes, cancellationToken).ConfigureAwait(false) != ivLengthBytes.Length)
                throw new IOException("Failed to read IV length");
            int keyLength = BitConverter.ToInt32(keyLengthBytes, 0);
            int ivLength = BitConverter.ToInt32(ivLengthBytes, 0);
            ThrowIfInvalidHeaderLengths(keyLength, ivLength);

            byte[] encryptedKey = new byte[keyLength];
            byte[] iv = new byte[ivLength];

            if (await _encryptedSource.ReadAsync(encryptedKey, cancellationToken).ConfigureAwait(false) != encryptedKey.Length)
                throw new IOException("Failed to read symmetric key");
            if (await _encryptedSource.ReadAsync(iv, cancellationToken).ConfigureAwait(false) != iv.Length)
                throw new IOException("Failed to read IV");

            // A wrong private key or an altered wrapped key makes DecryptKeyExchange throw
            // CryptographicException, which propagates out of the first read.
            var RSADex = new RSAOAEPKeyExchangeDeformatter(_privateKey);
            var key = RSADex.DecryptKeyExchange(encryptedKey);
            this._transform = _symmetric.CreateDecryptor(key, iv);
            this._cryptoOutput = new MemoryStream();
            // The CryptoStream writes into _cryptoOutput, so after each Write the plaintext it has
            // released can be read back from that MemoryStream.
            this._cryptoStream = new CryptoStream(_cryptoOutput, this._transform, CryptoStreamMode.Write);
        }

        /// <summary>
        /// Fills up to count bytes, returning fewer only once the source and the final block are
        /// exhausted.
        /// </summary>
        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            if (_transform == null)
                await InitTransFormAsync(cancellationToken).ConfigureAwait(false);

            int copied = 0;
            while (copied < count)
            {
                // Plaintext left over from an earlier call is served first; if it satisfies the
                // request, the rest stays buffered for the next call.
                if (_cryptoOutput.Position < _cryptoOutput.Length)
                {
                    int readCount = (int)Math.Min(count - copied, _cryptoOutput.Length - _cryptoOutput.Position);
                    int read = _cryptoOutput.Read(buffer, offset, readCount);
                    copied += read;
                    offset += read;
                    if (copied == count)
                        return copied;
                }

                // Read the next block
                _cryptoOutput.SetLength(0);
                // A short read is passed on as it is; the CryptoStream buffers partial blocks
                // until a full one arrives.
                int aesRead = await _encryptedSource.ReadAsync(_block, cancellationToken).ConfigureAwait(false);
                if (aesRead == 0)
                {
                    // The decryptor holds back the last full block for padding, so end of source
                    // needs FlushFinalBlock to release it. The loop then runs once more, sees
                    // another empty read and returns.
                    if (!_cryptoFlushed)
                    {
                        await _cryptoStream.FlushFinalBlockAsync(cancellationToken);
                        _cryptoFlushed = true;
                    }
                    else
                        return copied;
                }
                else
                    await _cryptoStream.WriteAsync(_block.AsMemory(0, aesRead), cancellationToken).ConfigureAwait(false);
                // Rewind so the next pass reads the plaintext just produced. Example with 16-byte
                // blocks and count 20: blocks are pulled one by one until plaintext appears and 16
                // bytes are copied. The next block yields 16 more, of which 4 are copied and 12
                // stay buffered.
                _cryptoOutput.Position = 0;
            }
            return copied;
        }

        /// <summary>
        /// Blocking copy of InitTransFormAsync, with the same header layout, checks and resulting
        /// state.
        /// </summary>
        private void InitTransForm()
        {
            if (_transform != null)
                return;

            // Read the symmetric key
            byte[] keyLengthBytes = new byte[4];
            byte[] ivLengthBytes = new byte[4];
            if (_encryptedSource.Read(keyLengthBytes, 0, keyLengthBytes.Length) != keyLengthBytes.Length)
                throw new IOException("Failed to read symmetric key length");
            if (_encryptedSource.Read(ivLengthBytes, 0, ivLengthBytes.Length) != ivLengthBytes.Length)
                throw new IOException("Failed to read IV length");
            int keyLength = BitConverter.ToInt32(keyLengthBytes, 0);
            int ivLength = BitConverter.ToInt32(ivLengthBytes, 0);
            ThrowIfInvalidHeaderLengths(keyLength, ivLength);

            byte[] encryptedKey = new byte[keyLength];
            byte[] iv = new byte[ivLength];

            if (_encryptedSource.Read(encryptedKey, 0, encryptedKey.Length) != encryptedKey.Length)
                throw new IOException("Failed to read symmetric key");
            if (_encryptedSource.Read(iv, 0, iv.Length) != iv.Length)
                throw new IOException("Failed to read IV");

            var RSADex = new RSAOAEPKeyExchangeDeformatter(_privateKey);
            var key = RSADex.DecryptKeyExchange(encryptedKey);
            this._transform = _symmetric.CreateDecryptor(key, iv);
            this._cryptoOutput = new MemoryStream();
            this._cryptoStream = new CryptoStream(_cryptoOutput, this._transform, CryptoStreamMode.Write);
        }

        /// <summary>
        /// Blocking copy of ReadAsync, with the same drain, refill and final-flush steps.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_transform == null)
                InitTransForm();

            int copied = 0;
            while (copied < count)
            {
                if (_cryptoOutput.Position < _cryptoOutput.Length)
                {
                    int readCount = (int)Math.Min(count - copied, _cryptoOutput.Length - _cryptoOutput.Position);
                    int read = _cryptoOutput.Read(buffer, offset, readCount);
                    copied += read;
                    offset += read;
                    if (copied == count)
                        return copied;
                }

                // Read the next block
                _cryptoOutput.SetLength(0);
                int aesRead = _encryptedSource.Read(_block, 0, _block.Length);
                if (aesRead == 0)
                {
                    if (!_cryptoFlushed)
                    {
                        _cryptoStream.FlushFinalBlock();
                        _cryptoFlushed = true;
                    }
                    else
                        return copied;
                }
                else
                    _cryptoStream.Write(_block, 0, aesRead);
                _cryptoOutput.Position = 0;
            }
            return copied;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new InvalidOperationException("Cannot seek stream");
        }

        public override void SetLength(long value)
        {
            throw new InvalidOperationException("Cannot set length");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new InvalidOperationException("Cannot write to stream");
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override long Length
        {
            get
            {
                return 0; // Can't know the length
            }
        }

        public override long Position { get; set; }

        /// <summary>
        /// Base disposal runs first. The finally block releases the transform, the buffer and any
        /// owned algorithm even if disposing the CryptoStream throws. _encryptedSource is never
        /// disposed here, so the caller keeps ownership of it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
                return;

            try
            {
                _cryptoStream?.Dispose();
            }
            catch (CryptographicException)
            {
                // Closed before the end: the held-back block is not the last one, so its padding
                // check fails; nothing is lost by ignoring it.
            }
            finally
            {
                if (_disposeAlgorithm)
                    _symmetric?.Dispose();
                _transform?.Dispose();
                _cryptoOutput?.Dispose();
            }
        }
    }
}
