/*
 * Supplies the job's PrinterName to the StringCondition base for checking, and takes its condition
 * name from Strings.ConditionPrinter.
 */
namespace TALMEVIO.Policy.Rules.Conditions;

public class PrinterNameCondition : StringCondition
{
    public PrinterNameCondition() { }
    public PrinterNameCondition(StringOperator operator_, string value_) : base(operator_, value_) { }

    public override string GetValueToCheck(IJobMetadata job) => job.PrinterName;

    public override string GetConditionName() => Strings.ConditionPrinter;
}
