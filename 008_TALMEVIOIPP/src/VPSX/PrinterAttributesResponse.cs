/*
 * Response to a get-printer-attributes request. The printer-attributes group is parsed into and
 * encoded from a single Printer created with the response, so a repeated group lands on the same
 * instance.
 */
using System.Collections.Generic;

namespace TALMEVIO.IPP.VPSX
{
    public class PrinterAttributesResponse : Response
    {
        public Printer Printer { get; } = new Printer();

        public override List<Attributes.IAttributeSet> GetGroupsToEncode()
        {
            var groups = base.GetGroupsToEncode();
            groups.Add(Printer);
            return groups;
        }

        public override Attributes.IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return Printer;
            }
            return base.CreateGroup(tag);
        }
    }
}
