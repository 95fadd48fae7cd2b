/*
 * Tests the job's Comment value with the inherited string matching and labels it "Printer Comment"
 * in ToString output. Clone builds a new instance with the same Value and ConditionType.
 */
namespace TALMEVIO.Policy.Enforcer.Commands.Conditions
{
    public class PrinterCommentCondition : StringCommandCondition
    {
        public PrinterCommentCondition()
        { }

        public PrinterCommentCondition(string value_, StringConditionType condType_)
            : base(value_, condType_)
        { }

        public override string GetValueToCheck(IJobMetadata job)
        {
            return job.Comment;
        }

        public override string GetNameOfValueToCheck()
        {
            return "Printer Comment";
        }

        public override object Clone()
        {
            return new PrinterCommentCondition(this.Value, this.ConditionType);
        }
    }
}
