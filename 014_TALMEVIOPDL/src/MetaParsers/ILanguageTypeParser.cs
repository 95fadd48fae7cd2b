/*
 * Contract for recognising one PDLType from a raw buffer and its decoded text.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public interface ILanguageTypeParser
{
    PDLType PDLType { get; }

    Task<bool> IsMatch(byte[] buffer, string text);
}
