using TALMEVIO.IPP.Attributes;
using System;
using System.Collections.Generic;
using System.Net.Sockets;


namespace TALMEVIO.IPP
{

    /// <summary>
    /// This class is the base class for an IPP standard, or vendor specific extension request.
    /// </summary>
    public class Request : Message
    {

        private Operation _operation;

        /// <summary>
        /// The IPP operation performed by this request.
        /// </summary>
        public Operation Operation
        {
            get { return _operation; }
            set
            {
                // Keeps the typed operation and the shared OperationOrStatus field in step; set
                // both only through this setter.
                _operation = value;
                OperationOrStatus = (short)value;
            }
        }

        /// <summary>
        /// Created a new request class with the requested operation, and the supplied attribute collections
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="operationAttrs"></param>
        protected Request(Operation operation, OperationAttributeSet operationAttrs) : base(operationAttrs)
        {
            Operation = operation;

            // Every request starts with the current process user as requesting user; callers may
            // overwrite it afterwards.
            OperationAttributes.RequestingUserName = Utils.GetCurrentUser();
        }


        #region Properties

        /// <summary>
        /// IANA character set to use when communicating with the remote IPP server or virtual service.
        ///  e.g. 'utf-8'
        /// </summary>
        public string AttributesCharset
        {
            get { return OperationAttributes.AttributesCharset; }
            set { OperationAttributes.AttributesCharset = value; }
        }

        /// <summary>
        /// Indicates the natural language and locale to use in further requests made to the remote IPP server or virtual service.
        /// e.g. 'en-us'
        /// </summary>
        public string AttributesNaturalLang
        {
            get { return OperationAttributes.AttributesNaturalLang; }
            set { OperationAttributes.AttributesNaturalLang = value; }
        }

        /// <summary>
        /// Name of the user we are performing IPP operations with/on behalf.
        /// typically one should leave this set to the default of <see cref="Environment.UserName"/>) unless
        /// you have a good reason to set it to a different value.
        /// </summary>
        public string RequestingUserName
        {
            get { return OperationAttributes.RequestingUserName; }
            set { OperationAttributes.RequestingUserName = value; }
        }

        /// <summary>
        /// List of attributes real names which we want information about.
        /// These attributes will be request from the Printer or IPP server,
        /// and returned in the response SDK (if they are included in the response).
        /// This collection is also used to filter the inbound results - so even if
        /// the server or printer sends back more attributes, only those in the array will be
        /// set in our response class.
        /// If a client does not include an attribute which it requested in its response, it will
        /// return null for the value of that particular attribute.
        /// </summary>
        /// <remarks>
        /// Empty arrays are replaced with a null value, since over the wire, there is no difference between
        /// them, but a null value signifies the absence of any array
        /// </remarks>
        public IReadOnlyList<string> RequestedAttributes
        {
            // The requested list is sent to the server and also filters which returned attributes
            // are set on the response.
            get { return OperationAttributes.RequestedAttributes; }
            set { OperationAttributes.RequestedAttributes = value; }
        }

        /// <summary>
        /// By default, communication with an IPP server is performed over HTTP/
        /// IPP was designed to be use on top of HTTP. The specification suggest that client writing new code
        /// should not use anything other than IPP over HTTP.
        /// However, for compatibility purposes, if we set UseRawTcp to true in our Request object, the client will
        /// communicate with the remote IPP server simply using a raw TCP socket.
        /// </summary>
        public bool UseRawTcp { get; set; } = false;

        #endregion
    }
}
