using TALMEVIO.Algorithms;
using TALMEVIO.PDL.MetaParsers;

namespace TALMEVIO.PDL;

/// <summary>
/// Turns a spool file into its PDLMetadata: the PJL header (if any) is split off, the language
/// of the data that follows it is found with the meta-parsers' IsMatch, and the matching parser
/// fills pages, copies, duplex, colour and paper size.
/// </summary>
public static class PDLParser
{
    /// <summary>
    /// Tried in this order; the first match wins. Container and magic-number formats come first,
    /// PCL after the formats that also start with ESC, and the catch-all Binary last.
    /// </summary>
    private static readonly ILanguageTypeParser[] _parsers =
    [
        new XFFMetaParser(),
        new XPSMetaParser(),
        new DOCXMetaParser(),
        new XLSXMetaParser(),
        new PPTXMetaParser(),
        new ZIPMetaParser(),
        new WordMetaParser(),
        new PDFMetaParser(),
        new PNGMetaParser(),
        new JPEGMetaParser(),
        new TIFFMetaParser(),
        new SAPGOFMetaParser(),
        new SAPGOF2MetaParser(),
        new SAPRDIMetaParser(),
        new SAPWINMetaParser(),
        new PCL6MetaParser(),
        new PostScriptMetaParser(),
        new HPGLMetaParser(),
        new EpsonEscPMetaParser(),
        new IPLMetaParser(),
        new AFPDSMetaParser(),
        new PrescribeMetaParser(),
        new IGPMetaParser(),
        new ZPLMetaParser(),
        new XESMetaParser(),
        new PCLMetaParser(),
        new RTFMetaParser(),
        new HTMLMetaParser(),
        new XMLMetaParser(),
        new BinaryMetaParser(),
    ];

    private static readonly byte[] PJL_PREFIX = [0x40, 0x50, 0x4A, 0x4C]; // "@PJL"

    public static async Task<PDLMetadata> ParseAsync(string filePath)
    {
        var metadata = new PDLMetadata() { FilePath = filePath };

        using var stream = File.OpenRead(filePath);
        var first = new byte[Constants.Blocksize];
        int length = await stream.ReadAtLeastAsync(first, first.Length, false);
        Array.Resize(ref first, length);

        ReadPJLHeader(metadata, first);

        var data = first[(int)metadata.IdxBeginDataStream..];
        var text = data.ToEncodedString(0, data.Length);
        ILanguageTypeParser? match = null;
        foreach (var parser in _parsers)
        {
            if (await parser.IsMatch(data, text))
            {
                match = parser;
                break;
            }
        }

        // Without a match the language named by the PJL header is taken.
        metadata.PDLType = match?.PDLType
            ?? (metadata.HasPJLHeader ? PJLUtils.GetTypeFromEnterLanguage(metadata.PJLHeader!) : PDLType.Unknown);

        if (match is ILanguageMetadataParser metadataParser)
        {
            stream.Seek(metadata.IdxBeginDataStream, SeekOrigin.Begin);
            var state = new PDLParseState(stream);
            await state.ReadMore();
            await metadataParser.PopulateMetadata(metadata, state);
        }

        return metadata;
    }

    /// <summary>
    /// Finds a UEL followed by "@PJL" in the first block and takes the "@PJL" lines after it, up
    /// to and including the ENTER LANGUAGE line, as the header; the data stream starts after it.
    /// </summary>
    private static void ReadPJLHeader(PDLMetadata metadata, byte[] first)
    {
        var uelSearch = new BinarySearch(Constants.PJL_UNIVERSAL_END_OF_LANGUAGE);
        int uel = uelSearch.Find(first);
        while (uel != -1 && !first.AsSpan(uel + Constants.PJL_UNIVERSAL_END_OF_LANGUAGE.Length).StartsWith(PJL_PREFIX))
        {
            uel = uelSearch.Find(first, uel + 1);
        }
        if (uel == -1)
        {
            return;
        }

        int begin = uel + Constants.PJL_UNIVERSAL_END_OF_LANGUAGE.Length;
        int pos = begin;
        while (pos < first.Length && first.AsSpan(pos).StartsWith(PJL_PREFIX))
        {
            int eol = Array.IndexOf(first, (byte)'\n', pos);
            int next = eol == -1 ? first.Length : eol + 1;
            if (first.AsSpan(pos).StartsWith(Constants.PJL_ENTER_LANGUAGE))
            {
                metadata.IdxPJLEnterLanguage = pos;
                pos = next;
                break;
            }
            pos = next;
            // Blank lines between PJL commands belong to the header.
            while (pos < first.Length && (first[pos] == '\r' || first[pos] == '\n'))
            {
                pos++;
            }
        }

        metadata.HasPJLHeader = true;
        metadata.IdxPJLUniversalEndLang = uel;
        metadata.IdxBeginPJLHeader = begin;
        metadata.IdxEndPJLHeader = pos;
        metadata.IdxBeginDataStream = pos;
        metadata.PJLHeader = PJLUtils.DecodePJL(first[begin..pos]);
        metadata.PJLVariables = PJLUtils.GetVariablesFromPJL(metadata.PJLHeader);
    }
}
