/*
 * Adds a "@PJL COMMENT" line to a PJL header string. AppendPJLCommand places it before any ENTER
 * LANGUAGE line, or else at the end. An empty comment leaves the header unchanged.
 */
using System;using System.Collections.Generic;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PJL
{
    public class PJLAddComment : PJLCommand, ICloneable
    {
        public XmlString Comment { get; set; }

        public PJLAddComment()
        {
            Comment = new XmlString();
        }

        public PJLAddComment(String comment_)
        {
            Comment = comment_;
        }

        public override string Apply(string original_)
        {
            if (String.IsNullOrEmpty(Comment))
            {
                return original_;
            }

            // For example, Comment "draft" applied to "@PJL JOB\n" yields "@PJL JOB\n@PJL COMMENT
            // draft\n".
            return AppendPJLCommand(original_, String.Format("{0} {1}", "@PJL COMMENT", Comment));
        }

        public override void LogCommandEnforcement()
        {
            Log.Debug(String.Format("Adding PJL comment: {0}", Comment));
        }

        public override string ToString()
        {
            return String.Format("PJL Add Comment - {0}", Comment);
        }

        protected override BaseCommand CloneCommand()
        {
            return new PJLAddComment((string)Comment);
        }
    }
}
