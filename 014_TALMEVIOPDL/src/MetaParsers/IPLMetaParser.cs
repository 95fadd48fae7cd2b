/*
 * Matches when the raw buffer starts with any of the five byte prefixes, or when the decoded text
 * starts with one of five written-out forms named like those prefixes; the first passing test
 * decides.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class IPLMetaParser : ILanguageTypeParser
  {
    /// <summary>
    /// The three C fields differ only in an optional extra byte before the last one, so each needs
    /// its own prefix.
    /// </summary>
    public readonly static byte[] STX_ESC_C_ETX = new byte[] { 0x02, 0x1B, 0x43, 0x03 };
    public readonly static byte[] STX_ESC_C0_ETX = new byte[] { 0x02, 0x1B, 0x43, 0x30, 0x03 };
    public readonly static byte[] STX_ESC_C1_ETX = new byte[] { 0x02, 0x1B, 0x43, 0x31, 0x03 };
    public readonly static byte[] STX_ESC_P_ETX = new byte[] { 0x02, 0x1B, 0x50, 0x03 };
    public readonly static byte[] STX_R_ETX = new byte[] { 0x02, 0x52, 0x03 };

    public PDLType PDLType => PDLType.IPL;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      return BoolTask.From(
        buffer.StartsWith(STX_ESC_C_ETX) ||
        buffer.StartsWith(STX_ESC_C0_ETX) ||
        buffer.StartsWith(STX_ESC_C1_ETX) ||
        buffer.StartsWith(STX_ESC_P_ETX) ||
        buffer.StartsWith(STX_R_ETX) ||
        text.StartsWith("<STX><ESC>C<ETX>") ||
        text.StartsWith("<STX><ESC>C0<ETX>") ||
        text.StartsWith("<STX><ESC>C1<ETX>") ||
        text.StartsWith("<STX><ESC>P<ETX>") ||
        text.StartsWith("<STX>R<ETX>"));
    }
  }
}
