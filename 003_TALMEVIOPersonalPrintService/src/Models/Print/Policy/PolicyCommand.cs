/*
 * Holds a command's serializable include and exclude condition groups and copies them onto a
 * policy-engine command.
 */
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyCommand
    {
        public string CommandType { get; set; }
        public PolicyConditionGroup? IncludeConditions { get; set; }

        public PolicyConditionGroup? ExcludeConditions { get; set; }
    }

    public static class PolicyCommandExtensions
    {
        /// <summary>
        /// Only groups that are not null are converted and assigned, so a missing group leaves the
        /// command's current condition untouched. It returns the same instance it was given, which
        /// allows chaining after construction.
        /// </summary>
        public static TALMEVIO.Policy.Enforcer.Commands.BaseCommand AddConditions(this BaseCommand c, PolicyCommand pc)
        {
            if (pc.ExcludeConditions != null) c.ExcludeConditions = pc.ExcludeConditions!.ToCommandConditionGroup();
            if (pc.IncludeConditions != null) c.IncludeConditions = pc.IncludeConditions!.ToCommandConditionGroup();

            return c;
        }
    }
}
