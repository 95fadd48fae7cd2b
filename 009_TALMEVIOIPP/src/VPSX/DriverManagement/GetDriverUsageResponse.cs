using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// This API returns the printers associated with a driver queue.
    /// 
    /// Response::
    ///	    version-number	
    ///		status-code	OK, et al
    ///		attributes-charset	
    ///		attributes-natural-language	
    ///		status-message
    ///		detailed-status
    ///		DriverUsageGroup
    ///		PrinterName1
    ///		PrinterName2 ...
    /// </summary>
    public class GetDriverUsageResponse : Response
    {
        /// <summary>
        /// Create an empty GetDriverUsageResponse.
        /// </summary>
        public GetDriverUsageResponse()
        {
        }

        /// <summary>
        /// This is reused for each PrinterAttributes group, so printer names from several groups
        /// accumulate here.
        /// </summary>
        public DriverUsage DriverUsage { get; } = new DriverUsage();

        /// <summary>
        /// Get the attribute sets that should be encoded to make up the response message.
        /// </summary>
        /// <returns>The list of attribute sets to encode to make up the response message.</returns>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> attributeSets = base.GetGroupsToEncode();

            // The usage group is appended after the base groups.
            attributeSets.Add(DriverUsage);

            return attributeSets;
        }

        /// <summary>
        /// Creates a Response object by the delimiter tag.
        /// </summary>
        /// <param name="tag">The delimiter tag.</param>
        /// <returns>The response created, or null.</returns>
        public override IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            // Only a PrinterAttributes tag is routed to DriverUsage, and everything else is left
            // to the base class.
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return DriverUsage;
            }

            return base.CreateGroup(tag);
        }
    }
}
