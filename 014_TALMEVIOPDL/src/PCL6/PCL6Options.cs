/*
 * Flags that can be combined, so ByteSwap | ReadEmbeddedData gives 3.
 */
using System;

namespace TALMEVIO.PDL.PCL6;

[Flags]
public enum PCL6Options
{
    None = 0x00000000,
    ByteSwap = 0x00000001,
    ReadEmbeddedData = 0x00000002,
}
