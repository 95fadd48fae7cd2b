/*
 * Holds a printing policy serialized to XML: named escape sequences, three command lists for
 * duplex, monochrome and economy output, and an optional condition group for printers without PJL.
 * Prepare hands each command an escape map so it can resolve bracketed aliases.
 * GetMatchingCommands then picks, for the requested options, the commands whose conditions hold
 * for a job. It splits them into PJL header edits and commands for the job's own PDL.
 * CreateDefault builds a starting policy, and Clone copies every list item by item.
 */
using System;using System.IO;using System.Collections.Generic;using System.Linq;using System.Text;using System.Text.RegularExpressions;using System.Xml.Serialization;
using TALMEVIO.PDL;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
using TALMEVIO.Policy.Enforcer.Commands.PJL;
using TALMEVIO.Policy.Enforcer.Commands.PCL;
using TALMEVIO.Policy.Enforcer.Commands.PS;
using TALMEVIO.Policy.Enforcer.Commands.PCL6;
using TALMEVIO.Policy.Enforcer.Commands.Conditions;
namespace TALMEVIO.Policy.Enforcer.Commands
{
    public class PolicyCommands : ICloneable
    {
        public PolicyCommands()
        {
            EscapeSequences = new List<EscapeSequence>();
            DuplexCommands = new List<BaseCommand>();
            MonochromeCommands = new List<BaseCommand>();
            EconomyCommands = new List<BaseCommand>();
            // Null means no printer is treated as lacking PJL; see IsPrinterPJLCapable.
            PJLBlackList = null;
        }

        [XmlElement("EscapeSequence")]
        public List<EscapeSequence> EscapeSequences { get; set; }
        
        /// <summary>
        /// XmlSerializer can read or write only the derived types listed here, and serialization
        /// fails on any other type in the list. A new command type must be added to all three
        /// lists.
        /// </summary>
        [XmlArray("DuplexCommands", Namespace = "")]
        [XmlArrayItem(typeof(PCLAddCommand))]                   // PCL commands
        [XmlArrayItem(typeof(PCLRemoveCommand))]
        [XmlArrayItem(typeof(PCL6RemoveAttribute))]             // PCL6 commands
        [XmlArrayItem(typeof(PCL6ReplaceAttribute))]
        [XmlArrayItem(typeof(PCL6SetAttribute))]
        [XmlArrayItem(typeof(PJLAddComment))]                   // PJL commands
        [XmlArrayItem(typeof(PJLSetVariable))]
        [XmlArrayItem(typeof(PJLRemoveVariable))]
        [XmlArrayItem(typeof(PSAddCommand))]                    // PostScript commands
        [XmlArrayItem(typeof(PSFindAndReplace))]
        [XmlArrayItem(typeof(PSRemoveFeature))]
        [XmlArrayItem(typeof(PSSetFeature))]
        [XmlArrayItem(typeof(PJLFindReplace))]
        public List<BaseCommand> DuplexCommands { get; set; }

        [XmlArray("MonochromeCommands")]
        [XmlArrayItem(typeof(PCLAddCommand))]                   // PCL commands
        [XmlArrayItem(typeof(PCLRemoveCommand))]
        [XmlArrayItem(typeof(PCL6RemoveAttribute))]             // PCL6 commands
        [XmlArrayItem(typeof(PCL6ReplaceAttribute))]
        [XmlArrayItem(typeof(PCL6SetAttribute))]
        [XmlArrayItem(typeof(PJLAddComment))]                   // PJL commands
        [XmlArrayItem(typeof(PJLSetVariable))]
        [XmlArrayItem(typeof(PJLRemoveVariable))]
        [XmlArrayItem(typeof(PSAddCommand))]                    // PostScript commands
        [XmlArrayItem(typeof(PSFindAndReplace))]
        [XmlArrayItem(typeof(PSRemoveFeature))]
        [XmlArrayItem(typeof(PSSetFeature))]
        [XmlArrayItem(typeof(PJLFindReplace))]
        public List<BaseCommand> MonochromeCommands { get; set; }

        [XmlArray("EconomyCommands")]
        [XmlArrayItem(typeof(PCLAddCommand))]                   // PCL commands
        [XmlArrayItem(typeof(PCLRemoveCommand))]
        [XmlArrayItem(typeof(PCL6RemoveAttribute))]             // PCL6 commands
        [XmlArrayItem(typeof(PCL6ReplaceAttribute))]
        [XmlArrayItem(typeof(PCL6SetAttribute))]
        [XmlArrayItem(typeof(PJLAddComment))]                   // PJL commands
        [XmlArrayItem(typeof(PJLSetVariable))]
        [XmlArrayItem(typeof(PJLRemoveVariable))]
        [XmlArrayItem(typeof(PSAddCommand))]                    // PostScript commands
        [XmlArrayItem(typeof(PSFindAndReplace))]
        [XmlArrayItem(typeof(PSRemoveFeature))]
        [XmlArrayItem(typeof(PSSetFeature))]                    
        [XmlArrayItem(typeof(PJLFindReplace))]
        public List<BaseCommand> EconomyCommands { get; set; }

        [XmlElement("PJLBlackList")]
        public CommandConditionGroup PJLBlackList { get; set; }
        

        /// <summary>
        /// Matches a bracketed name containing no ']' and captures the name; "[esc_amp]l1S"
        /// captures "esc_amp".
        /// </summary>
        public static readonly Regex ESCAPE_SEQ_REGEX = new Regex(@"\[([^\]]*)\]", RegexOptions.Compiled);
        public static string ReplaceEscapeSequences(Dictionary<string, EscapeSequence> sequences_, string value_)
        {
            return ESCAPE_SEQ_REGEX.Replace(value_, (match) =>
            {
                EscapeSequence seq;
                // A known alias becomes its bytes decoded as UTF-8. An unknown one, such as
                // "[value]", stays as written, brackets included.
                return sequences_.TryGetValue(match.Groups[1].Value, out seq) ? Encoding.UTF8.GetString(seq.Hex) : match.Value;
            });
        }

        public void WriteToXmlFile(string path_)
        {
            XmlSerializer s = new XmlSerializer(typeof(PolicyCommands));
            // FileMode.Create truncates an existing file, so the whole file is replaced.
            using (FileStream f = File.Open(path_, FileMode.Create, FileAccess.Write))
            {
                s.Serialize(f, this);
            }
        }

        /// <summary>
        /// Passes the same map to every command in all three lists. The map comes from the caller
        /// and is not built from EscapeSequences here.
        /// </summary>
        public void Prepare(Dictionary<string, EscapeSequence> escapeMap_)
        {
            foreach (BaseCommand cmd in this.DuplexCommands)
            {
                cmd.Prepare(escapeMap_);
            }

            foreach (BaseCommand cmd in this.MonochromeCommands)
            {
                cmd.Prepare(escapeMap_);
            }

            foreach (BaseCommand cmd in this.EconomyCommands)
            {
                cmd.Prepare(escapeMap_);
            }
        }

        /// <summary>
        /// Result of GetMatchingCommands: PJL header edits kept apart from commands aimed at the
        /// job's PDL, each list in the order commands were found.
        /// </summary>
        public class MatchingCommands
        {
            public List<PJLCommand> PJLCommands { get; private set; }
            public List<BaseCommand> PDLCommands { get; private set; }
            public MatchingCommands()
            {
                PJLCommands = new List<PJLCommand>();
                PDLCommands = new List<BaseCommand>();
            }
        }

        public MatchingCommands GetMatchingCommands(IJobMetadata job, EnforcementOption opts_)
        {
            if (job == null)
            {
                throw new ArgumentNullException("job", "Must provide a valid PDL metadata object");
            }

            MatchingCommands result = new MatchingCommands();
            // Lists are scanned duplex, then monochrome, then economy, each in its own order.
            // Nothing removes duplicates, so two commands on the same variable both appear.
            if (opts_.HasFlag(EnforcementOption.Duplex))
            {
                GetMatchingCommandsFromList(job, this.DuplexCommands, result);
            }

            if (opts_.HasFlag(EnforcementOption.Monochrome))
            {
                GetMatchingCommandsFromList(job, this.MonochromeCommands, result);
            }

            if (opts_.HasFlag(EnforcementOption.Economode))
            {
                GetMatchingCommandsFromList(job, this.EconomyCommands, result);
            }

            return result;
        }

        private static void GetMatchingCommandsFromList(IJobMetadata job, List<BaseCommand> sourceList_, MatchingCommands result_)
        {
            foreach (BaseCommand cmd in sourceList_)
            {
                // A command tagged All goes to PJLCommands when its conditions hold and it is a
                // PJLCommand. A non-PJL command tagged All is added to neither list.
                if (cmd.PDL == PDLType.All && cmd.ShouldApply(job))
                {
                    PJLCommand pjlCmd = cmd as PJLCommand;
                    if (pjlCmd != null)
                    {
                        result_.PJLCommands.Add(pjlCmd);
                    }
                }
                else if (cmd.PDL == job.PDLType && cmd.ShouldApply(job))
                {
                    // Only commands tagged with exactly the job's PDL land here, such as PCL
                    // commands for a PCL job.
                    result_.PDLCommands.Add(cmd);
                }
            }
        }

        public bool IsPrinterPJLCapable(IJobMetadata job)
        {
            if (PJLBlackList == null)
            {
                return true;
            }

            // A job that matches the black list's conditions is reported as not PJL capable.
            return !PJLBlackList.ShouldApply(job);
        }

        public static PolicyCommands CreateDefault()
        {
            // esc_amp is the only alias defined. The "[value]" in the duplex remove pattern has no
            // entry, so ReplaceEscapeSequences leaves it as literal text.
            PolicyCommands cmd = new PolicyCommands();
            cmd.EscapeSequences.Add(new EscapeSequence()
            {
                Alias = "esc_amp",
                Hex = new byte[] { 0x1b, 0x26 }
            });

            // Duplex sets the PJL variable and also edits PCL: it removes one command pattern,
            // then adds a fixed command.
            cmd.DuplexCommands.Add(new PJLSetVariable("DUPLEX", "ON"));
            cmd.DuplexCommands.Add(new PCLRemoveCommand("[esc_amp]l[value]S"));
            cmd.DuplexCommands.Add(new PCLAddCommand("[esc_amp]l1S"));

            cmd.EconomyCommands.Add(new PJLSetVariable("ECONOMODE", "ON"));
            cmd.EconomyCommands.Add(new PJLSetVariable("DENSITY", "1"));

            cmd.MonochromeCommands.Add(new PJLSetVariable("RENDERMODE", "GRAYSCALE"));
            cmd.MonochromeCommands.Add(new PJLSetVariable("PLAINSINUSE", "1"));
            cmd.MonochromeCommands.Add(new PCLAddCommand("[esc_amp]b1M"));
            return cmd;
        }

        public object Clone()
        {
            // Every escape sequence and command is cloned, so editing the copy's lists or items
            // leaves this policy unchanged. A null black list stays null, but a null command list
            // makes Select throw.
            return new PolicyCommands()
            {
                EscapeSequences = (EscapeSequences.Select(es => (EscapeSequence)es.Clone())).ToList(),
                DuplexCommands = (DuplexCommands.Select(c => (BaseCommand)c.Clone())).ToList(),
                MonochromeCommands = (MonochromeCommands.Select(c => (BaseCommand)c.Clone())).ToList(),
                EconomyCommands = (EconomyCommands.Select(c => (BaseCommand)c.Clone())).ToList(),
                PJLBlackList = PJLBlackList == null ? null : (CommandConditionGroup)PJLBlackList.Clone()
            };
        }

    }
}
