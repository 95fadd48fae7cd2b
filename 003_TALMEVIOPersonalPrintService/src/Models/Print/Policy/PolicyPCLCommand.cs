/*
 * Maps PCL add and remove commands between a serializable form that holds one Value string and the
 * enforcer command classes. Inward, the class is chosen from the CommandType name; outward, the
 * runtime class name is written.
 */
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PCL;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyPCLCommand: PolicyCommand
    {
        public string Value { get; set; }
    }

    public static class PolicyPCLCommandExtensions
    {
        public static BaseCommand? ToCommand(this PolicyPCLCommand c) 
        {
            // Only the exact names PCLAddCommand and PCLRemoveCommand build a command. Any other
            // value returns null.
            switch (c.CommandType)
            {
                case "PCLAddCommand":
                    return new PCLAddCommand(c.Value).AddConditions(c);

                case "PCLRemoveCommand":
                    return new PCLRemoveCommand(c.Value).AddConditions(c);
            }
            return null;
        }

        public static PolicyPCLCommand? ToSerializable(this PCLCommand c)
        {
            if(c is null)
                return null;
            
            var pol = new PolicyPCLCommand
            {

                CommandType = c.GetType().Name,
                IncludeConditions = c.IncludeConditions?.ToSerializable(),
                ExcludeConditions = c.ExcludeConditions?.ToSerializable()
            };

            // Both subtypes carry a single Value. Any other subtype keeps only its type name and
            // conditions.
            switch (c)
            {
                case PCLAddCommand r:
                    pol.Value = r.Value;
                    break;

                case PCLRemoveCommand r:
                    pol.Value = r.Value;
                    break;
            }

            return pol;
        }
    }
}
