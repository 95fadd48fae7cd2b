/*
 * Groups serializable print commands by language (PCL, PCL6, PJL, PostScript) and converts them to
 * and from a flat list of engine BaseCommand objects. Serializing sorts each command into the list
 * for its type. Deserializing concatenates the lists in fixed type order, so interleaved order is
 * not kept. For example, [PJL, PCL] becomes [PCL, PJL] after a round trip.
 */
using System.Collections.Generic;
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyCommandList
    {
        /// <summary>
        /// The lists start empty so ToSerializable can Add to them directly. The public setters can
        /// still assign null, which is why ToCommandList checks each list.
        /// </summary>
        public List<PolicyPCLCommand> PCL { get; set; } = new List<PolicyPCLCommand>();
        public List<PolicyPCL6Command> PCL6 { get; set; } = new List<PolicyPCL6Command>();
        public List<PolicyPJLCommand> PJL { get; set; } = new List<PolicyPJLCommand>();
        public List<PolicyPostScriptCommand> PostScript { get; set; } = new List<PolicyPostScriptCommand>();
    }

    public static class PolicyCommandListExtensions
    {
        public static List<TALMEVIO.Policy.Enforcer.Commands.BaseCommand> ToCommandList(this PolicyCommandList list)
        {
            List<TALMEVIO.Policy.Enforcer.Commands.BaseCommand> r = new List<TALMEVIO.Policy.Enforcer.Commands.BaseCommand>();

            // The order of these four calls sets the output order: all PCL commands first, then
            // PCL6, PJL and PostScript. A null list is skipped.
            if (list.PCL != null) r.AddRange(list.PCL.ToTransformedList((c) => c.ToCommand()));
            if (list.PCL6 != null) r.AddRange(list.PCL6.ToTransformedList((c) => c.ToCommand()));
            if (list.PJL != null) r.AddRange(list.PJL.ToTransformedList((c) => c.ToCommand()));
            if (list.PostScript != null) r.AddRange(list.PostScript.ToTransformedList((c) => c.ToCommand()));

            return r;
        }

        public static PolicyCommandList ToSerializable(this IEnumerable<TALMEVIO.Policy.Enforcer.Commands.BaseCommand> commands)
        {
            PolicyCommandList policyCommands = new PolicyCommandList();
            foreach (var c in commands)
            {
                // Each command goes into the list of the first type it matches, in this order. A
                // command of any other type is dropped without error.
                if (c is TALMEVIO.Policy.Enforcer.Commands.PCL.PCLCommand) policyCommands.PCL.Add((c as TALMEVIO.Policy.Enforcer.Commands.PCL.PCLCommand)!.ToSerializable());
                else if (c is TALMEVIO.Policy.Enforcer.Commands.PCL6.PCL6Command) policyCommands.PCL6.Add((c as TALMEVIO.Policy.Enforcer.Commands.PCL6.PCL6Command)!.ToSerializable());
                else if (c is TALMEVIO.Policy.Enforcer.Commands.PJL.PJLCommand) policyCommands.PJL.Add((c as TALMEVIO.Policy.Enforcer.Commands.PJL.PJLCommand)!.ToSerializable());
                else if (c is TALMEVIO.Policy.Enforcer.Commands.PS.PSCommand) policyCommands.PostScript.Add((c as TALMEVIO.Policy.Enforcer.Commands.PS.PSCommand)!.ToSerializable());
            }

            return policyCommands;
        }
    }
}
