/*
 * Supplies a job's Document value as the text the StringCondition base tests, taking the
 * condition's display name from Strings.ConditionDocument.
 */
namespace TALMEVIO.Policy.Rules.Conditions;

public class DocumentCondition : StringCondition
{
    public DocumentCondition() { }

    public DocumentCondition(StringOperator operator_, string value_) : base(operator_, value_) { }

    public override string GetValueToCheck(IJobMetadata job) => job.Document;

    public override string GetConditionName() => Strings.ConditionDocument;
}
