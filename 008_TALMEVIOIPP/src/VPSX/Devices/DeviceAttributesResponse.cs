using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.VPSX.Devices
{
    /// <summary>
    /// Response to the get-device-attributes operation. The device values arrive in the printer
    /// group under the dev-* names of VpsxAttributes and are read by name from Device.
    /// </summary>
    public class DeviceAttributesResponse : Response
    {
        public PrinterAttributeSet Device { get; } = new PrinterAttributeSet();

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var groups = base.GetGroupsToEncode();
            groups.Add(Device);
            return groups;
        }

        public override IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            return tag == DelimiterTag.PrinterAttrs ? Device : base.CreateGroup(tag);
        }
    }
}
