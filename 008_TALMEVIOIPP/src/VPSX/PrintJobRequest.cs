/*
 * Builds a print-job request that carries document content from either a file path or a
 * caller-supplied stream, along with a Job attribute group. Each constructor checks its source,
 * wraps it in a FileOrStreamContent and fills in missing Job fields. The content read, write and
 * length methods then pass straight through to that wrapper. When the request is encoded, the Job
 * group follows the base groups; when it is parsed, the job-attributes group is read into the same
 * Job instance.
 */
using TALMEVIO.IPP;

using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Buffers;
using TALMEVIO.IPP.Standard;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.IPP.VPSX
{
    public class PrintJobRequest : BasePrinterRequest, IMessageWithContent
    {
        public Job Job { get; private set; }

        public PrintJobRequest(string fileToPrint, Uri uri, Job? job = null, string? charset = null, string? naturalLang = null)
            : base(uri, Operation.VpsxPrintJob, charset, naturalLang)
        {
            // Null and empty paths are both rejected with ArgumentNullException, so every instance
            // that finishes construction has _content set.
            if (string.IsNullOrEmpty(fileToPrint))
                throw new ArgumentNullException(nameof(fileToPrint), "The file path to print cannot be null or empty");
            _content = new FileOrStreamContent(fileToPrint);

            // A supplied Job is used as is, not copied, so the defaults filled in below also
            // change the caller's object.
            Job = job ?? new();

            if (string.IsNullOrEmpty(Job.FileName))
            {
                // Only the file constructor fills FileName: for /tmp/report.pdf it becomes
                // report.pdf. The stream constructor leaves FileName as given.
                Job.FileName = Path.GetFileName(fileToPrint);
            }
            if (string.IsNullOrEmpty(Job.Owner))
            {
                Job.Owner = Utils.GetCurrentUser();
            }
        }

        public PrintJobRequest(Stream streamToPrint, Uri uri, Job? job = null, 
            string? charset = null, string? naturalLang = null)
            : base(uri, Operation.VpsxPrintJob, charset, naturalLang)
        {
            if (streamToPrint == null)
                throw new ArgumentNullException(nameof(streamToPrint), "The stream to print cannot be null");
            _content = new FileOrStreamContent(streamToPrint);

            Job = job ?? new();

            if (string.IsNullOrEmpty(Job.Owner))
            {
                Job.Owner = Utils.GetCurrentUser();
            }
        }

        public Task<long> ReadContentFromStream(Stream stream)
        {
            return _content.ReadContentFromStream(stream);
        }

        public Task<long> WriteContentToStream(Stream stream, int chunkSize)
        {
            return _content.WriteContentToStream(stream, chunkSize);
        }

        public bool TryCalculateLength(out long length)
        {
            return _content.TryCalculateLength(out length);
        }

        public IBufferProvider? BufferProvider
        {
            get => _content?.BufferProvider;
            set { if (_content != null) _content.BufferProvider = value; }
        }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var groups = base.GetGroupsToEncode();
            // Job is appended last, so it encodes after the groups the base supplies.
            groups.Add(Job);

            return groups;
        }

        public override IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                return Job;
            }


            return base.CreateGroup(tag);
        }

        private readonly FileOrStreamContent _content;
    }
}
