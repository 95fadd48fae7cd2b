/*
 * Feeds a job's Comment to the StringCondition base as the text to test, and names the condition
 * through resource strings.
 */
namespace TALMEVIO.Policy.Rules.Conditions;

public class CommentCondition : StringCondition
{
    public CommentCondition() { }

    public CommentCondition(StringOperator operator_, string value_) : base(operator_, value_) { }

    public override string GetValueToCheck(IJobMetadata job) => job.Comment;

    public override string GetConditionName() => Strings.ConditionComment;
}
