/*
 * Printer attribute group: set type Printer, written after the 0x04 delimiter, with no prototypes
 * of its own.
 */
namespace TALMEVIO.IPP.Attributes
{
    public class PrinterAttributeSet : AttributeSet
    {
        public override AttributeSetType GetSetType() => AttributeSetType.Printer;

        protected override DelimiterTag GetDelimiterTag() => DelimiterTag.PrinterAttrs;

        public PrinterAttributeSet()
            : base() { }
    }
}
