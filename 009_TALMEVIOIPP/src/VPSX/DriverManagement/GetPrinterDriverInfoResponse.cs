/*
 * Holds the response to the driver info request. A decoded PrinterAttrs group is routed into the
 * single PrinterDriverInfo instance, and encoding appends that same instance after the base
 * groups.
 */
using TALMEVIO.IPP.Attributes;
using System.Collections.Generic;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    public class GetPrinterDriverInfoResponse : Response
    {
        public PrinterDriverInfo PrinterDriverInfo {get;} = new PrinterDriverInfo();

        public GetPrinterDriverInfoResponse()
        {
        }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> attributeSetList = base.GetGroupsToEncode();
            attributeSetList.Add((IAttributeSet) this.PrinterDriverInfo);
            return attributeSetList;
        }

        /// <summary>
        /// Returns the same instance on every call, so repeated PrinterAttrs groups all land in one
        /// set.
        /// </summary>
        public override IAttributeSet CreateGroup(DelimiterTag tag) => tag == DelimiterTag.PrinterAttrs ? (IAttributeSet) this.PrinterDriverInfo : base.CreateGroup(tag);
    }
}
