/*
 * Imports model objects from a CSV stream and exports them to a text writer; disposeWriter
 * defaults to true.
 */
namespace TALMEVIO.IO.Adapters
{
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    public interface IModelCSVAdapter<TModel> where TModel : class
    {
        Task<IEnumerable<TModel>> ImportAsync(Stream stream);        
        Task ExportAsync(TextWriter textWriter, IEnumerable<TModel> entries, bool disposeWriter = true);
    }
}
