/*
 * Holds what IPP requests and responses share: version, operation or status code, request-id and
 * attribute groups, plus HTTP-level options consulted when the message is sent. Subclasses extend
 * it through three virtual points. CreateGroup supplies the set for each group tag,
 * GetGroupsToEncode lists the sets to write, and OperationOrStatusChanged reacts when the code is
 * set. EnsureConformance checks the minimum a valid message needs.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TALMEVIO.Http;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP
{
    public abstract class Message
    {
        protected short _operationOrStatus;

        public byte MajorVersion { get; set; }
        public byte MinorVersion { get; set; }
        /// <summary>
        /// Setting the code always calls OperationOrStatusChanged. This includes the assignment of
        /// 0 in the constructor, which reaches a subclass override before the subclass constructor
        /// body has run.
        /// </summary>
        public short OperationOrStatus
        {
            get { return _operationOrStatus; }
            set
            {
                _operationOrStatus = value;
                OperationOrStatusChanged(value);
            }
        }
        public int RequestId { get; set; }

        public OperationAttributeSet OperationAttributes { get; }
        public UnsupportedAttributeSet UnsupportedAttributes { get; }
        public UnknownAttributeSet UnknownAttributes { get; }
        public HttpRequestExtendedOptions RequestExtendedOptions { get; set; } = new();
        /// <summary>
        /// Defaults to true, so unless it is changed the request asks for the connection to be
        /// closed after this message.
        /// </summary>
        public bool ConnectionClose { get; set; } = true;

        protected Message(OperationAttributeSet operationAttrs)
        {
            MajorVersion = 1;
            MinorVersion = 1;
            OperationOrStatus = 0;
            RequestId = 0;

            OperationAttributes = operationAttrs ?? throw new ArgumentNullException(nameof(operationAttrs));
            UnsupportedAttributes = new UnsupportedAttributeSet();
            UnknownAttributes = new UnknownAttributeSet();
        }

        /// <summary>
        /// Operation and unsupported groups return the message's own sets, so repeated groups
        /// collect into one set. Job and printer tags get a new set on every call, and any other
        /// tag yields null.
        /// </summary>
        public virtual IAttributeSet CreateGroup(DelimiterTag tag)
        {
            return tag switch
            {
                DelimiterTag.OperationAttrs => OperationAttributes,
                DelimiterTag.JobAttrs => new JobAttributeSet(),
                DelimiterTag.PrinterAttrs => new PrinterAttributeSet(),
                DelimiterTag.UnsupportedAttrs => UnsupportedAttributes,
                _ => null,
            };
        }

        /// <summary>
        /// The operation group always comes first. The unsupported group is added only when it
        /// holds attributes, so an empty one is not written.
        /// </summary>
        public virtual List<IAttributeSet> GetGroupsToEncode()
        {
            var list = new List<IAttributeSet> { OperationAttributes };
            if (UnsupportedAttributes.HasAttributes)
            {
                list.Add(UnsupportedAttributes);
            }

            return list;
        }

        protected virtual void OperationOrStatusChanged(short operOrStatus)
        {
        }

        public virtual void EnsureConformance()
        {
            if (MajorVersion == 0)
            {
                throw new IPPException(StatusCode.ClientErrorBadRequest, "Bad major-version value (0)");
            }

            // A zero id is rejected, so the id must be assigned before this check; IPPClient does
            // this with its counter.
            if (RequestId == 0)
            {
                throw new IPPException(StatusCode.ClientErrorBadRequest, "Bad request-id value (0)");
            }

            if (OperationAttributes.Uri == null)
            {
                throw new IPPException(StatusCode.ClientErrorBadRequest, "Missing " + OperationAttributes.UriAttr + " attribute");
            }
        }

        public Func<HttpResponseHeaders, HttpContentHeaders, Task> ResponseHeadersReceived { get; set; }

        /// <summary>
        /// the second parameter is <see cref="Response"/> instance 
        /// </summary>
        public Func<long, Message, Task> IppAttributesReceived { get; set; }

        /// <summary>
        /// Disable remote server certificate validation for the request 
        /// </summary>
        public bool DisableCertificateValidation
        {
            get => RequestExtendedOptions.DisableCertificateValidation;
            set => RequestExtendedOptions.DisableCertificateValidation = value;
        }

        public ProductInfoHeaderValue UserAgent { get; set; }
        public bool ExpectContinue { get; set; }
        public TimeSpan? Timeout { get; set; }

        /// <summary>
        /// A delegate action allowing the caller to make modifications to the <see cref="HttpRequestMessage"/>
        /// right before sending.
        /// </summary>
        public Func<HttpRequestMessage, Task> PrepareRequestMessage { get; set; }
    }
}
