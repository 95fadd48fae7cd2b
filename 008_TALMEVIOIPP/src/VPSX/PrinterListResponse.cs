/*
 * Response that carries a list of printers plus server-level text values in its operation
 * attributes. A private operation attribute set registers the extra keys and is handed to the base
 * constructor. The properties at the bottom read and write those keys. While parsing, every
 * printer-attributes group creates a new Printer that is appended to Printers; when encoding, the
 * printers follow the base groups in list order.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

using System.Collections.Generic;

namespace TALMEVIO.IPP.VPSX
{
    public class PrinterListResponse : Response
    {
        /// <summary>
        /// Extends the operation attribute set so that the vpsx-tcp and vpsx-nlbonode keys have
        /// text prototypes registered alongside whatever the base set defines.
        /// </summary>
        private sealed class PrinterListResponseOperationAttrs : OperationAttributeSet
        {
            public PrinterListResponseOperationAttrs() : base()
            {
                RegisterPrototypes(_prototypes);
            }

            static IAttribute[] _prototypes = [
                TextAttribute.Prototype("vpsx-tcpaccesspoint", ValueTag.TextNoLang),
                TextAttribute.Prototype("vpsx-tcphost", ValueTag.TextNoLang),
                TextAttribute.Prototype("vpsx-nlbonode1", ValueTag.TextNoLang),
                TextAttribute.Prototype("vpsx-nlbonode2", ValueTag.TextNoLang),
                TextAttribute.Prototype("vpsx-nlbonode3", ValueTag.TextNoLang),
                TextAttribute.Prototype("vpsx-nlbonode4", ValueTag.TextNoLang),
                TextAttribute.Prototype("vpsx-nlbonode5", ValueTag.TextNoLang),
            ];
        }


        public PrinterListResponse() : base(new PrinterListResponseOperationAttrs())
        {
        }

        public List<Printer> Printers { get; } = [];

        public override IAttributeSet? CreateGroup(DelimiterTag tag)
        {
            // Unlike the single-printer response, each PrinterAttrs tag yields a fresh Printer.
            // Three such groups give three entries in Printers, in the order they were met.
            if (tag == DelimiterTag.PrinterAttrs)
            {
                var newPrinter = new Printer();
                Printers.Add(newPrinter);
                return newPrinter;
            }
            return base.CreateGroup(tag);
        }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var groups = base.GetGroupsToEncode();
            // An empty Printers list adds no groups, leaving only those from the base.
            groups.AddRange(Printers);
            return groups;
        }


        /// <summary>
        /// These values sit in the operation attributes rather than on any Printer, and their keys
        /// must match the nested prototype table above.
        /// </summary>
        public string? TcpAccessPoint
        {
            get => OperationAttributes.GetText("vpsx-tcpaccesspoint");
            set => OperationAttributes.SetValue("vpsx-tcpaccesspoint", value);
        }

        public string? TcpHost
        {
            get => OperationAttributes.GetText("vpsx-tcphost");
            set => OperationAttributes.SetValue("vpsx-tcphost", value);
        }

        /// <summary>
        /// NLBOtherNode1 to NLBOtherNode5 map to vpsx-nlbonode1 to vpsx-nlbonode5, and the property
        /// number must match the digit in the key.
        /// </summary>
        public string? NLBOtherNode1
        {
            get => OperationAttributes.GetText("vpsx-nlbonode1");
            set => OperationAttributes.SetValue("vpsx-nlbonode1", value);
        }
        public string? NLBOtherNode2
        {
            get => OperationAttributes.GetText("vpsx-nlbonode2");
            set => OperationAttributes.SetValue("vpsx-nlbonode2", value);
        }
        public string? NLBOtherNode3
        {
            get => OperationAttributes.GetText("vpsx-nlbonode3");
            set => OperationAttributes.SetValue("vpsx-nlbonode3", value);
        }
        public string? NLBOtherNode4
        {
            get => OperationAttributes.GetText("vpsx-nlbonode4");
            set => OperationAttributes.SetValue("vpsx-nlbonode4", value);
        }
        public string? NLBOtherNode5
        {
            get => OperationAttributes.GetText("vpsx-nlbonode5");
            set => OperationAttributes.SetValue("vpsx-nlbonode5", value);
        }
    }
}
