/*
 * Collects shared constants: text prefixes and markers as strings, fixed byte sequences as arrays,
 * and three integer sizes.
 */
namespace TALMEVIO.PDL;

public static class Constants
{
    public const string PJL_ENTER_LANG_STRING = "@PJL ENTER LANGUAGE";
    public const string PJL_SET_PREFIX = "@PJL SET ";
    public const string POSTSCRIPT_BEGIN_FEATURE = "%%BeginFeature:";
    public const string POSTSCRIPT_END_FEATURE = "%%EndFeature";
    public const string POSTSCRIPT_EOF = "%%EOF";

    /// <summary>
    /// Evaluates to 262,144 (256 × 1024).
    /// </summary>
    public const int Blocksize = 256 * 1024;
    public const int BlockOverlap = 64;
    public const int MinPclEscapes = 5;

    /// <summary>
    /// static readonly fixes only the array reference; the bytes in this and every array below can
    /// still be overwritten by any caller, changing them for all users, so treat them as read-only.
    /// </summary>
    public static readonly byte[] PJL_UNIVERSAL_END_OF_LANGUAGE = [0x1B, 0x25, 0x2D, 0x31, 0x32, 0x33, 0x34, 0x35, 0x58];
    public static readonly byte[] PJL_ENTER_LANGUAGE = [0x40, 0x50, 0x4A, 0x4C, 0x20, 0x45, 0x4E, 0x54, 0x45, 0x52, 0x20, 0x4C, 0x41, 0x4E, 0x47, 0x55, 0x41, 0x47, 0x45];
    /// <summary>
    /// Begins and ends with the same nine bytes as PJL_UNIVERSAL_END_OF_LANGUAGE, so a search for
    /// that sequence also matches at both ends of this one.
    /// </summary>
    public static readonly byte[] PJL_END_OF_JOB_WITH_EOLS = [0x1B, 0x25, 0x2D, 0x31, 0x32, 0x33, 0x34, 0x35, 0x58, 0x40, 0x50, 0x4A, 0x4C, 0x20, 0x45, 0x4F, 0x4A, 0x0A, 0x1B, 0x25, 0x2D, 0x31, 0x32, 0x33, 0x34, 0x35, 0x58];
    public static readonly byte[] PCL_RESET = [0x1B, 0x45];
    /// <summary>
    /// Its two bytes are the first two of PCL_MONOCHROME_GRAY_EQUIVALENT and
    /// PCL_COPIES_BEFORE_VALUE, so a prefix match on it also succeeds for those.
    /// </summary>
    public static readonly byte[] PCL_JOB_CONTROL = [0x1b, 0x26];
    public static readonly byte[] PCL_MONOCHROME_GRAY_EQUIVALENT = [0x1b, 0x26, 0x62, 0x31, 0x4D];
    public static readonly byte[] PCL_COPIES_BEFORE_VALUE = [0x1b, 0x26, 0x6C];
    public static readonly byte PCL_COPIES_AFTER_VALUE = 0x58;
    public static readonly byte[] PCL6_STREAM_HEADER = [0x20, 0x48, 0x50, 0x2D, 0x50, 0x43, 0x4C, 0x20, 0x58, 0x4C, 0x3B]; // " HP-PCL XL;"
    public static readonly byte[] XL2HB_STREAM_HEADER = [0x20, 0x42, 0x52, 0x4F, 0x54, 0x48, 0x45, 0x52, 0x20, 0x58, 0x4C, 0x32, 0x48, 0x42, 0x3B]; //" BROTHER XL2HB;"
    public static readonly byte[] NEWLINE = [0x0A];
    public static readonly byte[] NEWLINE_CARRIAGE_RETURN = [0x0A, 0x0D]; // 0x0A == '\n' or newline, 0x0D == '\r' or carriage return.
    public static readonly byte[] POSTSCRIPT_HEADER = [0x25, 0x21, 0x50, 0x53, 0x2D, 0x41, 0x64, 0x6F, 0x62, 0x65];  //"%!PS-Adobe"
    public static readonly byte[] POSTSCRIPT_END_FEATURE_BYTES = [0x25, 0x25, 0x45, 0x6E, 0x64, 0x46, 0x65, 0x61, 0x74, 0x75, 0x72, 0x65];
}
