using TALMEVIO.Algorithms;

namespace TALMEVIO.PDL;

/// <summary>
/// Reads a spool stream block by block for the metadata parsers. Each block keeps the last
/// Constants.BlockOverlap bytes of the block before it in front, so Find also sees a pattern that
/// straddles two blocks, while ProcessBuffer hands every byte to the processor only once.
/// </summary>
public class PDLParseState
{
    private readonly Stream _stream;
    private readonly byte[] _buffer = new byte[Constants.BlockOverlap + Constants.Blocksize];
    // Offset of the first byte of the current block that the previous block did not hold.
    private int _start;
    // Number of bytes held in _buffer.
    private int _end;

    /// <summary>
    /// Nothing is read until the first ReadMore call.
    /// </summary>
    public PDLParseState(Stream stream)
    {
        ArgumentNullException.ThrowIfNull(stream);
        _stream = stream;
    }

    /// <summary>
    /// Runs the processor on the new bytes of the current block (buffer, offset, count). A
    /// startOffset inside the block, for example a position returned by Find, starts there
    /// instead, but never before the bytes already handed out with the previous block.
    /// </summary>
    public void ProcessBuffer(Action<byte[], int, int> processor, int startOffset = 0)
    {
        int start = Math.Max(startOffset, _start);
        if (start < _end)
        {
            processor(_buffer, start, _end - start);
        }
    }

    /// <summary>
    /// Loads the next block; false at the end of the stream.
    /// </summary>
    public async Task<bool> ReadMore()
    {
        int keep = Math.Min(Constants.BlockOverlap, _end);
        Buffer.BlockCopy(_buffer, _end - keep, _buffer, 0, keep);

        int read = await _stream.ReadAtLeastAsync(_buffer.AsMemory(keep, Constants.Blocksize), Constants.Blocksize, false);
        if (read == 0)
        {
            return false;
        }

        _start = keep;
        _end = keep + read;
        return true;
    }

    /// <summary>
    /// Offset of the pattern in the current block (including the overlap kept from the previous
    /// block), or -1.
    /// </summary>
    public int Find(BinarySearch search)
    {
        return search.Find(_buffer, 0, _end);
    }
}
