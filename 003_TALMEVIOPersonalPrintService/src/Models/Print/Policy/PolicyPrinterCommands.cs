/*
 * Converts a printer's command set between the serializable form and the PolicyCommands the
 * enforcer uses. Escape sequences go through their own mappers one item at a time, the duplex,
 * monochrome and economy lists go through the command-list converters, and the PJL blacklist goes
 * through the condition-group converter. The two methods mirror each other field for field.
 */
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.Policy.Enforcer.Commands;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyPrinterCommands
    {
       
       
        public List<PolicyEscapeSequence> EscapeSequences { get; set; }
        public PolicyCommandList DuplexCommands { get; set; }
        public PolicyCommandList MonochromeCommands { get; set; }
        public PolicyCommandList EconomyCommands { get; set; }
        /// <summary>
        /// Nullable, unlike the other members.
        /// </summary>
        public PolicyConditionGroup? PJLBlackList { get; set; }
    }

    public static class PolicyPrinterCommandsExtensions
    {
        /// <summary>
        /// The ! after ToTransformedList only silences the nullable warning; it does not check the
        /// value at runtime.
        /// </summary>
        public static PolicyCommands ToPolicyCommands(this PolicyPrinterCommands cmds)
        {
            
            return new PolicyCommands
            {
                EscapeSequences = cmds.EscapeSequences
                                      .ToTransformedList(es => es.ToEscapeSequence())!,

                DuplexCommands = cmds.DuplexCommands.ToCommandList(),
                EconomyCommands = cmds.EconomyCommands.ToCommandList(),
                MonochromeCommands = cmds.MonochromeCommands.ToCommandList(),
                PJLBlackList = cmds.PJLBlackList.ToCommandConditionGroup()

            };
        }

        /// <summary>
        /// Mirrors ToPolicyCommands, converting each member back to its serializable form.
        /// </summary>
        public static PolicyPrinterCommands ToSerializable(this PolicyCommands cmds)
        {
            return new PolicyPrinterCommands
            {
                EscapeSequences = cmds.EscapeSequences
                                      .ToTransformedList(es => es.ToSerializable())!,

                DuplexCommands = cmds.DuplexCommands.ToSerializable(),
                EconomyCommands = cmds.EconomyCommands.ToSerializable(),
                MonochromeCommands = cmds.MonochromeCommands.ToSerializable(),
                PJLBlackList = cmds.PJLBlackList.ToSerializable()
            };
        }
    }
}
