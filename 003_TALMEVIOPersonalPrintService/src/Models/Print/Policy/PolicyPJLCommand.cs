/*
 * Maps PJL policy commands between a flat serializable form and four enforcer PJL command classes.
 * ToCommand picks the class from the exact CommandType string, passes only the fields that class
 * takes, and then attaches conditions. ToSerializable records the runtime class name and fills
 * just the matching fields, leaving the rest null.
 */
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PJL;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyPJLCommand: PolicyCommand
    {
        /// <summary>
        /// Variable is read by set and remove commands. Value is read only by set.
        /// </summary>
        public string? Variable { get; set; }
        public string? Value { get; set; }
        /// <summary>
        /// Comment is used only by add-comment, and Find and Replace only by find-replace.
        /// </summary>
        public string? Comment { get; set; }
        public string? Find { get; set; }
        public string? Replace { get; set; }
    }

    public static class PolicyPJLCommandExtensions
    {
        public static BaseCommand? ToCommand(this PolicyPJLCommand c)
        {
            // A null command or an unmatched type gives null.
            switch (c?.CommandType)
            {
                case "PJLAddComment":
                    return new PJLAddComment(c.Comment).AddConditions(c);

                case "PJLSetVariable":
                    return new PJLSetVariable(c.Variable, c.Value).AddConditions(c);

                case "PJLRemoveVariable":
                    return new PJLRemoveVariable(c.Variable).AddConditions(c);

                case "PJLFindReplace":
                    return new PJLFindReplace(c.Find, c.Replace).AddConditions(c);
            }

            return null;

        }

        public static PolicyPJLCommand? ToSerializable(this PJLCommand? c)
        {
            if (c is null)
                return null;

            var pol = new PolicyPJLCommand
            {
                CommandType = c.GetType().Name,
                IncludeConditions = c.IncludeConditions?.ToSerializable(),
                ExcludeConditions = c.ExcludeConditions?.ToSerializable()
            };

            // Any other PJLCommand subtype keeps only its type name and conditions.
            switch (c)
            {
                case PJLAddComment r:
                    pol.Comment = r.Comment;
                    break;

                case PJLSetVariable r:
                    pol.Variable = r.Variable;
                    pol.Value = r.Value;
                    break;

                case PJLRemoveVariable r:
                    pol.Variable = r.Variable;
                    break;
                
                case PJLFindReplace r:
                    pol.Find = r.Find;
                    pol.Replace = r.Replace;
                    break;
            }

            return pol;
        }
    }
}
