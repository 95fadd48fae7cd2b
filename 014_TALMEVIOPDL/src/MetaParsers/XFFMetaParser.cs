/*
 * Recognises XFF input via XffFile.IsXffFile and reads its settings. PopulateMetadata gathers
 * UTF-8 text from just after XffFile.ExtensionPrefix to the end of the stream, parses it with
 * XffFile.ParseXmlExtension, then copies the results onto PDLMetadata.
 */
using System.Text;
using System.Threading.Tasks;
using TALMEVIO.Algorithms;

namespace TALMEVIO.PDL.MetaParsers;

public class XFFMetaParser : ILanguageMetadataParser
{
    public PDLType PDLType => PDLType.XFF;

    public Task<bool> IsMatch(byte[] buffer, string text) => BoolTask.From(XffFile.IsXffFile(buffer));

    public async Task PopulateMetadata(PDLMetadata metadata, PDLParseState state)
    {
        var sb = new StringBuilder();
        var search = new BinarySearch(XffFile.ExtensionPrefix);
        var found = false;

        do
        {
            // Once the prefix has been seen, every later window is appended whole.
            if (found)
            {
                state.ProcessBuffer((buffer, offset, count) =>
                {
                    sb.Append(Encoding.UTF8.GetString(buffer, offset, count));
                });
            }
            else
            {
                var pos = state.Find(search);
                if (pos != -1)
                {
                    found = true;
                    // Starting at pos plus the prefix length keeps the prefix itself out of the
                    // parsed text.
                    state.ProcessBuffer((buffer, offset, count) =>
                    {
                        sb.Append(Encoding.UTF8.GetString(buffer, offset, count));
                    }, pos + XffFile.ExtensionPrefix.Length);
                }
            }
        } while (await state.ReadMore());

        var xff = new XffFile();
        xff.ParseXmlExtension(sb.ToString());
        metadata.Copies = xff.Copies;
        metadata.Economode = xff.IsEconomode;
        // IsMonochrome and HasColor both derive from IsColor, so they are always opposite.
        metadata.IsMonochrome = !xff.IsColor;
        metadata.HasColor = xff.IsColor;
        metadata.IsDuplex = xff.IsDuplex;
        metadata.Pages = xff.PageCount;
        metadata.PaperSize = xff.PageSize;
    }
}
