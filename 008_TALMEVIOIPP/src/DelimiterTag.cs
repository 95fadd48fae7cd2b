/*
 * Byte codes that open each attribute group in a message. 0x03 marks the end of the attributes,
 * and 0x06 to 0x0F are named placeholders.
 */
namespace TALMEVIO.IPP
{
    public enum DelimiterTag : byte
    {
        /// <summary>
        /// Both names share 0x00, so the two compare equal.
        /// </summary>
        Reserved = 0x00, ZeroLengthName = 0x00,
        OperationAttrs = 0x01,
        JobAttrs = 0x02,
        EndOfAttrs = 0x03,
        PrinterAttrs = 0x04,
        UnsupportedAttrs = 0x05,
        UnknownDelim1 = 0x06,
        UnknownDelim2 = 0x07,
        UnknownDelim3 = 0x08,
        UnknownDelim4 = 0x09,
        UnknownDelim5 = 0x0A,
        UnknownDelim6 = 0x0B,
        UnknownDelim7 = 0x0C,
        UnknownDelim8 = 0x0D,
        UnknownDelim9 = 0x0E,
        UnknownDelim10 = 0x0F,
    };
}
