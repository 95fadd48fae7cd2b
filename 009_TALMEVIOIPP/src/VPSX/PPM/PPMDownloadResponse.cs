/*
 * Receives a PPM download's content into either a file path or a stream supplied by the caller.
 * FileOrStreamContent does all of the reading, writing and length reporting. No custom operation
 * attribute set is passed to Response.
 */
using System;
using System.Threading.Tasks;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Buffers;
namespace TALMEVIO.IPP.VPSX.PPM;
public class PPMDownloadResponse : Response, IMessageWithContent
{
    readonly FileOrStreamContent _content;
    public PPMDownloadResponse(string downloadPath)
    {
        // An empty path is rejected just as null is, so _content is always assigned after
        // construction.
        if (string.IsNullOrEmpty(downloadPath))
            throw new ArgumentNullException(nameof(downloadPath),
                "The file download path cannot be null or empty");
        _content = new FileOrStreamContent(downloadPath);
    }
    public PPMDownloadResponse(System.IO.Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream),
                "The download stream cannot be null");
        _content = new FileOrStreamContent(stream);
    }
    public Task<long> WriteContentToStream(System.IO.Stream stream, int chunkSize)
    {
        return _content.WriteContentToStream(stream, chunkSize);
    }
    public Task<long> ReadContentFromStream(System.IO.Stream stream)
    {
        return _content.ReadContentFromStream(stream);
    }
    public bool TryCalculateLength(out long length)
    {
        return _content.TryCalculateLength(out length);
    }
}
