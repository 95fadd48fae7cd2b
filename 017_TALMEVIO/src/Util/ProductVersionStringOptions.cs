/*
 * These flags combine to strip the pre-release part, the metadata part or both; None leaves the
 * version string unchanged.
 */
namespace TALMEVIO.Util
{
    using System;

    [Flags]
    public enum ProductVersionStringOptions
    {
        None = 0x00,
        StripPreRelease = 0x01,
        StripMetadata = 0x02
    }
}
