/*
 * Carries an IPP status code and optional status texts as an exception, and can turn itself back
 * into an error Response.
 */
using System;

namespace TALMEVIO.IPP
{
    public class IPPException : Exception
    {
        public StatusCode StatusCode { get; private set; }
        public string StatusMessage { get; private set; }
        public string DetailedStatusMessage { get; private set; }

        public IPPException(StatusCode code) : this(code, null, null, null)
        {
        }

        public IPPException(StatusCode code, string statusMsg) : this(code, statusMsg, null, null)
        {
        }

        public IPPException(StatusCode code, string statusMsg, Exception inner) : this(code, statusMsg, null, inner)
        {
        }

        public IPPException(StatusCode code, string statusMsg, string detailedMsg) : this(code, statusMsg, detailedMsg,
            null)
        {
        }

        /// <summary>
        /// All the shorter constructors chain here. The properties keep nulls as given; only the
        /// message text replaces them.
        /// </summary>
        public IPPException(StatusCode code, string statusMsg, string detailedMsg, Exception inner)
            : base(FormatMessage(code, statusMsg, detailedMsg), inner)
        {
            StatusCode = code;
            StatusMessage = statusMsg;
            DetailedStatusMessage = detailedMsg;
        }

        /// <summary>
        /// For example, code ClientErrorBadRequest with status text "Bad request-id value (0)" and
        /// no detail gives: IPP Error: Code (ClientErrorBadRequest), Status Msg (Bad request-id
        /// value (0)), Detailed Msg (N/A).
        /// </summary>
        private static string FormatMessage(StatusCode code, string statusMsg, string detailedMsg)
        {
            statusMsg = statusMsg ?? "N/A";
            detailedMsg = detailedMsg ?? "N/A";
            return $"IPP Error: Code ({code}), Status Msg ({statusMsg}), Detailed Msg ({detailedMsg})";
        }

        public Response ToResponse()
        {
            return Response.Error(StatusCode, StatusMessage, DetailedStatusMessage);
        }
    }
}
