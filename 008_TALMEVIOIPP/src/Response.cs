using System;

using TALMEVIO.IPP.Attributes;


namespace TALMEVIO.IPP
{
    /// <summary>
    /// Response to an IPP operation.
    /// This class is the base class for an response to an IPP standard, or vendor specific extension request.
    /// </summary>
    public class Response : Message
    {

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Response() : this(new OperationAttributeSet(null, null))
        {
        }

        /// <summary>
        /// Stays Unknown until a code is set or decoded.
        /// </summary>
        private StatusCode _statusCode = StatusCode.Unknown;

        /// <summary>
        /// Constructor that accepts custom operation attributes
        /// </summary>
        /// <param name="operationAttrs"></param>
        public Response(OperationAttributeSet operationAttrs) : base(operationAttrs ?? new OperationAttributeSet(null, null)) { }

        #region Public properties

        /// <summary>
        /// IPP status code of this response.
        /// </summary>
        public StatusCode StatusCode
        {
            get { return _statusCode; }
            set
            {
                _statusCode = value;
                // Writes the field directly rather than through a setter, so
                // OperationOrStatusChanged is not triggered again.
                _operationOrStatus = (short)value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Determine if our StatusCode indicates success.
        /// If this returns false, one should examine the detailed error information
        /// in the StatusMessage and DetailedStatusMessage properties of the Response.
        /// </summary>
        /// <returns></returns>
        public bool IsSuccess()
        {
            // Every successful-ok code in the range 0x0000-0x00FF counts as success. The raw code
            // is read, since one with no StatusCode member is held as Unknown.
            return _operationOrStatus >= 0x0000 && _operationOrStatus <= 0x00FF;
        }


        /// <summary>
        /// Create a Response from an error code. Typically used in Device invocation when an exception is thrown during
        /// processing of an IPP request.
        /// </summary>
        /// <param name="code">An IPP status code. If this is a success status code, it is recommended to use the default constructor instead</param>
        /// <param name="statusMsg">The short explanation of the error - should be displayable to the user</param>
        /// <param name="detailedMsg">An optional detailed explanation of the event. Not normally displayed to the user (e.g. exception details)</param>
        /// <returns>A Response object</returns>
        public static Response Error(StatusCode code, string statusMsg = null, string detailedMsg = null)
        {
            var rsp = new Response
            {
                StatusCode = code,
            };

            // Empty or null messages are left unset rather than stored as empty attributes.
            if (!String.IsNullOrEmpty(statusMsg))
            {
                rsp.OperationAttributes.StatusMessage = statusMsg;
            }

            if (!String.IsNullOrEmpty(detailedMsg))
            {
                rsp.OperationAttributes.DetailedStatusMessage = detailedMsg;
            }

            return rsp;
        }

        /// <summary>
        /// Throws an IPP exception if this response is not marked as successful
        /// </summary>
        /// <exception cref="IPPException">Thrown if the StatusCode does not indicate success</exception>
        public void ThrowIfFailed()
        {
            if (!IsSuccess())
            {
                throw new IPPException(StatusCode, StatusMessage, DetailedStatusMessage);
            }
        }

        #endregion


        #region Propertis that are IPP public extensions


        /// <summary>
        /// Get or set the status message. This signifies human readable error information that would be displayed to an end user
        /// (rather than mere developers).
        /// </summary>
        public string StatusMessage
        {
            get { return OperationAttributes.StatusMessage; }
            set { OperationAttributes.StatusMessage = value; }
        }

        /// <summary>
        /// Get or set the detailed status message. This signifies human readable error information intended for developers
        /// but not nessesarily end users (e.g. exception stack traces).
        /// </summary>
        public string DetailedStatusMessage
        {
            get { return OperationAttributes.DetailedStatusMessage; }
            set { OperationAttributes.DetailedStatusMessage = value; }
        }

        #endregion

        protected override void OperationOrStatusChanged(short operOrStatus)
        {
            base.OperationOrStatusChanged(operOrStatus);
            // A decoded value that is not a known StatusCode becomes Unknown; IsSuccess still
            // reads the raw value.
            if (Enum.IsDefined(typeof(StatusCode), operOrStatus))
            {
                _statusCode = (StatusCode)operOrStatus;
            }
            else
            {
                _statusCode = StatusCode.Unknown;
            }
        }
    }
}
