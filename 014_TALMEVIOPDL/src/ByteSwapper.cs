/*
 * Reverses byte order in place for 2- or 4-byte buffers when the ByteSwap flag is set in opts; a
 * null buffer, an unset flag or any other length leaves the buffer untouched.
 */
using TALMEVIO.PDL.PCL6;

namespace TALMEVIO.PDL;

public static class ByteSwapper
{
    public static void SwapIfNeeded(PCL6Options opts, byte[]? buffer)
    {
        if (buffer is null || !opts.HasFlag(PCL6Options.ByteSwap))
        {
            return;
        }

        // Example: a 4-byte buffer [1,2,3,4] becomes [4,3,2,1], and a 2-byte [1,2] becomes [2,1].
        switch (buffer.Length)
        {
            case 2:
                {
                    var swap = buffer[0];
                    buffer[0] = buffer[1];
                    buffer[1] = swap;
                    break;
                }
            case 4:
                {
                    var swap = buffer[0];
                    buffer[0] = buffer[3];
                    buffer[3] = swap;
                    swap = buffer[1];
                    buffer[1] = buffer[2];
                    buffer[2] = swap;
                    break;
                }
        }
    }
}
