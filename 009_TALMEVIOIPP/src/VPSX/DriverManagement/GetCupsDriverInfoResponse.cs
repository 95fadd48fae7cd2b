using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// This API returns all of the uploaded CUPS driver names.
    /// 
    /// Responds::
    ///	    version-number	
    ///		status-code	OK, et al
    ///		attributes-charset	
    ///		attributes-natural-language	
    ///		status-message
    ///		detailed-status
    ///		CupsDriverInfoGroup
    ///		CupsDriverName1
    ///		CupsDriverName2 ...	
    ///	Everything else is ignored
    /// </summary>
    public class GetCupsDriverInfoResponse : Response
    {
        /// <summary>
        /// The list of CUPS driver names returned in the response
        /// </summary>
        public CupsDriverInfo CupsDriverInfo { get; } = new CupsDriverInfo();

        /// <summary>
        /// Create an empty GetCupsDriverInfoResponse.
        /// </summary>
        public GetCupsDriverInfoResponse()
        {
        }

        /// <summary>
        /// Get the attribute sets that should be encoded to make up the response message.
        /// </summary>
        /// <returns>The list of attribute sets to encode to make up the response message.</returns>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            // The base groups, such as the operation attributes, come first, and this group is
            // appended after them, which keeps the encoded order the same as the decoded order.
            List<IAttributeSet> attributeSets = base.GetGroupsToEncode();

            attributeSets.Add(CupsDriverInfo);

            return attributeSets;
        }
        
        /// <summary>
        /// Creates a Response object by the delimiter tag.
        /// </summary>
        /// <param name="tag">The delimiter tag.</param>
        /// <returns>The response created, or null.</returns>
        public override IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            // Any PrinterAttributes group is decoded into the single CupsDriverInfo instance, so
            // if the server sends several of these groups their attributes all merge into one set.
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return CupsDriverInfo;
            }

            // Any other tag falls back to the base handling, which may return null so that the
            // group is skipped.
            return base.CreateGroup(tag);
        }
    }
}
