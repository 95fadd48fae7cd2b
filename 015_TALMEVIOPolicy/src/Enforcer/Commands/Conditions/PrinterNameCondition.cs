/*
 * Tests the job's PrinterName value with the inherited string matching and labels it "Printer
 * Name" in ToString output. Clone builds a new instance with the same Value and ConditionType.
 */
namespace TALMEVIO.Policy.Enforcer.Commands.Conditions
{
    public class PrinterNameCondition : StringCommandCondition
    {
        public PrinterNameCondition()
        { }

        public PrinterNameCondition(string value_, StringConditionType condType_)
            : base(value_, condType_)
        { }

        public override string GetValueToCheck(IJobMetadata meta)
        {
            return meta.PrinterName;
        }

        public override string GetNameOfValueToCheck()
        {
            return "Printer Name";
        }

        public override object Clone()
        {
            return new PrinterNameCondition(this.Value, this.ConditionType);
        }
    }
}
