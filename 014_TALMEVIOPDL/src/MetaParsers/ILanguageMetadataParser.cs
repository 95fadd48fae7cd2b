/*
 * Extends type detection with an async step that fills PDLMetadata from the parse state.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

internal interface ILanguageMetadataParser : ILanguageTypeParser
{
    Task PopulateMetadata(PDLMetadata metadata, PDLParseState state);
}
