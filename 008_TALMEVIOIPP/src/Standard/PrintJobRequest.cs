/*
 * Represents a print-job request that carries a document, taken from a file path or an open
 * stream, together with its attributes. Operation attributes live in a PrintJobOperationsAttrSet
 * created in the constructor, and the typed properties read and write them by name. Job-template
 * attributes live in a separate JobTemplate group. When encoding, GetGroupsToEncode appends that
 * group after the base groups only if it holds attributes; when decoding, CreateGroup hands back
 * the same instance for the job-attributes delimiter. The document bytes are handled by
 * FileOrStreamContent, and the content members delegate to it.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    public class PrintJobRequest : BasePrinterRequest, IMessageWithContent
    {
        /// <summary>
        /// Assigned once in either constructor, and every content member below forwards to it.
        /// </summary>
        private readonly FileOrStreamContent _content;

        public string FilePath => _content.FilePath;

        public Stream Stream => _content.Stream;

        public PrintJobRequest(string fileToPrint, Uri uri, string charset = null, string naturalLang = null)
            : base(Operation.PrintJob, new PrintJobOperationsAttrSet(uri, charset, naturalLang))
        {
            // A null or empty path is rejected before any content object is built.
            if (string.IsNullOrEmpty(fileToPrint))
            {
                throw new ArgumentNullException("fileToPrint_", "The file path to print cannot be null or empty");
            }

            _content = new FileOrStreamContent(fileToPrint);
            JobTemplate = new JobTemplateAttributes();
        }

        /// <summary>
        /// Stream variant: the caller's stream becomes the document source instead of a file path.
        /// </summary>
        public PrintJobRequest(Stream streamToPrint, Uri uri, string charset = null, string naturalLang = null)
            : base(Operation.PrintJob, new PrintJobOperationsAttrSet(uri, charset, naturalLang))
        {
            if (streamToPrint == null)
            {
                throw new ArgumentNullException("streamToPrint_", "The stream to print cannot be null");
            }

            _content = new FileOrStreamContent(streamToPrint);
            // Each constructor creates its own empty JobTemplate, so both variants encode no
            // job-template group until an attribute is set.
            JobTemplate = new JobTemplateAttributes();
        }

        public JobTemplateAttributes JobTemplate { get; private set; }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> groups = base.GetGroupsToEncode();

            // An empty job-template group is left out of the encoded message entirely, so only the
            // base groups are sent.
            if (JobTemplate.HasAttributes)
            {
                groups.Add(JobTemplate);
            }

            return groups;
        }

        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            // Returning the existing JobTemplate instead of a new set means attributes decoded
            // into a job-attributes group become visible through the JobTemplate property.
            if (tag == DelimiterTag.JobAttrs)
            {
                return JobTemplate;
            }

            return base.CreateGroup(tag);
        }

        public Task<long> ReadContentFromStream(Stream stream_)
        {
            return _content.ReadContentFromStream(stream_);
        }

        public Task<long> WriteContentToStream(Stream stream_, int chunkSize_)
        {
            return _content.WriteContentToStream(stream_, chunkSize_);
        }

        /// <summary>
        /// Both the returned bool and the out length come straight from the content object, so
        /// callers should check the bool before using length.
        /// </summary>
        public bool TryCalculateLength(out long length)
        {
            return _content.TryCalculateLength(out length);
        }

        public Buffers.IBufferProvider BufferProvider
        {
            get => _content?.BufferProvider;
            // The setter writes through to the content object, so the getter then reports that
            // same provider.
            set
            {
                if (_content != null)
                {
                    _content.BufferProvider = value;
                }
            }
        }

        public string JobName
        {
            get => OperationAttributes.GetText("job-name");
            set => OperationAttributes.SetValue("job-name", value);
        }

        /// <summary>
        /// false is passed to GetBool as the default value for this flag.
        /// </summary>
        public bool IppAttributeFidelity
        {
            get => OperationAttributes.GetBool("ipp-attribute-fidelity", false);
            set => OperationAttributes.SetValue("ipp-attribute-fidelity", value);
        }

        public string DocumentName
        {
            get => OperationAttributes.GetText("document-name");
            set => OperationAttributes.SetValue("document-name", value);
        }

        public string Compression
        {
            get => OperationAttributes.GetText("compression");
            set => OperationAttributes.SetValue("compression", value);
        }

        public string DocumentFormat
        {
            get => OperationAttributes.GetText("document-format");
            set => OperationAttributes.SetValue("document-format", value);
        }

        public string DocumentNaturalLang
        {
            get => OperationAttributes.GetText("document-natural-language");
            set => OperationAttributes.SetValue("document-natural-language", value);
        }

        /// <summary>
        /// 0 is passed as the GetInt default for each of the three integer attributes. All names
        /// used by these properties are among the nine registered by PrintJobOperationsAttrSet.
        /// </summary>
        public int JobKOctets
        {
            get => OperationAttributes.GetInt("job-k-octets", 0);
            set => OperationAttributes.SetValue("job-k-octets", value);
        }

        public int JobImpressions
        {
            get => OperationAttributes.GetInt("job-impressions", 0);
            set => OperationAttributes.SetValue("job-impressions", value);
        }

        public int JobMediaSheets
        {
            get => OperationAttributes.GetInt("job-media-sheets", 0);
            set => OperationAttributes.SetValue("job-media-sheets", value);
        }
    }
}
