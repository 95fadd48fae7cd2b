/*
 * Receives a downloaded driver option file. The file's bytes go through FileOrStreamContent into
 * either a file path or a stream supplied by the caller, and the response's operation attributes
 * carry a DownloadFileSize integer. The IMessageWithContent members all delegate to that single
 * content object.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Buffers;
namespace TALMEVIO.IPP.VPSX.DriverManagement;
public class DownloadDriverOptionFileResponse : Response, IMessageWithContent
{
    readonly FileOrStreamContent _content;
    /// <summary>
    /// Both constructors pass the response attribute set that defines DownloadFileSize.
    /// </summary>
    public DownloadDriverOptionFileResponse(string downloadPath) : base(
        new DownloadDriverOptionFileRspOperationAttrs())
    {
        // An empty string is rejected together with null, both with ArgumentNullException. As a
        // result, _content is always assigned once construction succeeds.
        if (string.IsNullOrEmpty(downloadPath))
            throw new ArgumentNullException(nameof(downloadPath),
                "The file path to download to cannot be null or empty");
        _content = new FileOrStreamContent(downloadPath);
    }
    public DownloadDriverOptionFileResponse(Stream stream) : base(new DownloadDriverOptionFileRspOperationAttrs())
    {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream), "The stream to download to cannot be null");
        _content = new FileOrStreamContent(stream);
    }
    /// <summary>
    /// Copies the held content out to the given stream in chunks of chunkSize, and the task's long
    /// result comes from FileOrStreamContent.
    /// </summary>
    public Task<long> WriteContentToStream(Stream stream, int chunkSize)
    {
        return _content.WriteContentToStream(stream, chunkSize);
    }
    /// <summary>
    /// Fills the target path or stream from the incoming stream, and the task's long result comes
    /// from FileOrStreamContent.
    /// </summary>
    public Task<long> ReadContentFromStream(Stream stream)
    {
        return _content.ReadContentFromStream(stream);
    }
    /// <summary>
    /// Returns whatever FileOrStreamContent reports, filling length through the out parameter.
    /// </summary>
    public bool TryCalculateLength(out long length)
    {
        return _content.TryCalculateLength(out length);
    }
    public IBufferProvider BufferProvider
    {
        get => _content?.BufferProvider;
        // The setter hands the provider to the content object rather than storing it on the
        // response.
        set => _content.BufferProvider = value;
    }
    /// <summary>
    /// Read with 0 as the fallback. Because the type is int, it is limited to 2,147,483,647.
    /// </summary>
    public int DownloadFileSize
    {
        get => OperationAttributes.GetInt("DownloadFileSize", 0);
        set => OperationAttributes.SetValue("DownloadFileSize", value);
    }
    private sealed class DownloadDriverOptionFileRspOperationAttrs : OperationAttributeSet
    {
        public DownloadDriverOptionFileRspOperationAttrs() : base(null, null)
        {
            RegisterPrototypes(_prototypes);
        }
        static readonly IAttribute[] _prototypes =
        {
            IntegerAttribute.Prototype("DownloadFileSize", ValueTag.Integer)
        };
    }
}
