using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.AuditX
{
    /// <summary>
    /// Sends audit data as content following a global audit group. It reuses the print-job
    /// operation instead of a separate audit operation.
    /// </summary>
    public class AuditRecordRequest : BaseServerRequest, IMessageWithContent
    {
        /// <summary>
        /// Always backed by a stream, because the only constructor takes one.
        /// </summary>
        private readonly FileOrStreamContent _content;
        
        /// <summary>
        /// The stream containing the audit record data.
        /// </summary>
        public Stream Stream => _content.Stream;

        /// <summary>
        /// The object to hold all audit data.
        /// </summary>
        public GlobalAuditAttributes GlobalAuditAttributes { get; private set; }

        /// <summary>
        /// Set global attribute-based parameters.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="globalAttrs"></param>
        /// <param name="recordStream"></param>
        public AuditRecordRequest(
            GlobalAuditAttributes globalAttrs,
            Stream recordStream,
            Uri uri,
            string charset = null,
            string naturalLang = null)
            : base(
                Operation.PrintJob,
                new ServerOperationAttributeSet(
                    uri,
                    charset,
                    naturalLang))
        {
            // Only the stream is checked; a null globalAttrs would still be added to the groups to
            // encode.
            if (recordStream == null)
            {
                throw new ArgumentNullException("recordStream", "The audit record stream cannot be null");
            }
            // The caller keeps ownership of the stream and must keep it open until the content has
            // been written.
            _content = new FileOrStreamContent(recordStream);
            GlobalAuditAttributes = globalAttrs;
        }

        /// <summary>
        /// Get all top level attribute sets to be encoded. This method can be
        /// overridden by subclasses to add to the top level groups.
        /// </summary>
        /// <returns></returns>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> groupsToEncode = base.GetGroupsToEncode();
            // The global group comes after the server operation group built by the base class.
            groupsToEncode.Add(GlobalAuditAttributes);
            return groupsToEncode;
        }

        /// <summary>
        /// Reads the contents of the request from the specified stream.
        /// </summary>
        /// <param name="stream_">The input stream</param>
        /// <returns>The number of bytes read.</returns>
        public Task<long> ReadContentFromStream(Stream stream_)
        {
            return _content.ReadContentFromStream(stream_);
        }

        /// <summary>
        /// Writes the contents of the request to the specified stream
        /// in chunks.
        /// </summary>
        /// <remarks>
        /// This method is optimized for performance when writing
        /// to a network stream or other asynchronous sources. It
        /// reads the content in chunks and gives the data to the
        /// destination asynchronously.
        /// </remarks>
        /// <param name="stream_">The output stream.</param>
        /// <param name="chunkSize_">The number of bytes for each write operation.</param>
        /// <returns>The number of bytes written.</returns>
        public Task<long> WriteContentToStream(Stream stream_, int chunkSize_)
        {
            // Both read and write go straight to the shared content holder, so this class keeps no
            // byte counts of its own.
            return _content.WriteContentToStream(stream_, chunkSize_);
        }

        /// <summary>
        /// Calculates the length of this request's content.
        /// In the case of files, the file is accessed and queried
        /// for its length without reading any of its contents.
        /// In the case of a stream, the length is the total length
        /// of the stream as this information is returned from the
        /// stream's Length property. If the length can't be calculated
        /// because of an error reading the content or the content
        /// source doesn't provide length information, the length
        /// is 0.
        /// </summary>
        /// <param name="length">Outputs the length of the content.</param>
        /// <returns>True if the length was calculated properly.</returns>
        public bool TryCalculateLength(out long length)
        {
            // Uses the stream's Length, so a stream that cannot report its length gives false and
            // a length of 0.
            return _content.TryCalculateLength(out length);
        }
    }
}
