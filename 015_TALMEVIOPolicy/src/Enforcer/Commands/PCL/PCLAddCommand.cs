/*
 * Represents PCL text to add to a job. Prepare turns Value into bytes in RawValue, after bracketed
 * aliases are replaced with escape-sequence bytes. FindPCLInsertIndex picks where such bytes
 * should go in a PCL byte stream. Logging and ToString show the text with each ESC written as
 * "[esc]". In this class only Prepare and CloneCommand set RawValue, so Prepare must run before
 * the bytes are read.
 */
using System;using System.Collections.Generic;using System.Text;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.PDL;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PCL
{
    public class PCLAddCommand : PCLCommand
    {
        public PCLAddCommand()
        {
            Value = new XmlString();
        }
        public PCLAddCommand(String cmd_)
        {
            Value = cmd_;
        }

        public XmlString Value { get; set; }

        [XmlIgnore]
        public byte[] RawValue { get; set; }


        public override void Prepare(Dictionary<string, EscapeSequence> escapes_)
        {
            // Escape bytes survive only if they are below 0x80. ReplaceEscapeSequences decodes
            // them as UTF-8, and Encoding.ASCII writes every other character as '?'.
            RawValue = Encoding.ASCII.GetBytes(PolicyCommands.ReplaceEscapeSequences(escapes_, this.Value));
        }

        public override string ToString()
        {
            return "PCL Add - " + GetLoggableCommand();
        }

        public override string GetLoggableCommand()
        {
            // Only the ESC character (0x1B) is rewritten; other control bytes reach the log
            // unchanged.
            return this.Value.ToString().Replace("\u001B", "[esc]");
        }

        public override void LogCommandEnforcement()
        {
            Log.Debug("Adding PCL: " + this.GetLoggableCommand());
        }




        /// <summary>
        /// Find the optimal index to insert a new PCL command in the list such that it is inserted
        /// after the PJL header AND before any PCL header, job, or data chunks are sent
        /// </summary>
        /// <param name="buffer_"></param>
        /// <returns>Index to insert the command</returns>
        public static int FindPCLInsertIndex(byte[] buffer_)
        {
            // Position of the ESC that starts the first '&' command, or -1 until one is seen.
            int parmCmdIndex = -1;
            // Position of the ESC before the first '(', ')', '*', '[' or ']' command, or -1 until
            // one is seen.
            int jobIndex = -1;
            // True when the previous byte was ESC, which makes the current byte the first
            // character of a command.
            bool foundEscape = false;

            for (int i = 0; i < buffer_.Length; ++i)
            {
                if (foundEscape)
                {
                    switch (buffer_[i])
                    {
                        case (byte)'E':
                            Log.Debug("Commands will be inserted before existing PCL Reset");
                            // ESC E returns at once, placing new bytes right after that reset even
                            // when '&' or other commands came before it.
                            return i + 1;

                        case (byte)'&':
                            if (parmCmdIndex == -1)
                            {
                                // i - 1 is the ESC itself, so inserting there puts new bytes ahead
                                // of the whole command.
                                parmCmdIndex = i - 1;
                            }
                            break;

                        case (byte)'(':
                        case (byte)')':
                        case (byte)'*':
                        case (byte)'[':
                        case (byte)']':
                            if (jobIndex == -1)
                            {
                                jobIndex = i - 1;
                            }
                            break;
                    }
                }

                // This is set after the switch, so an ESC is matched only against the byte that
                // follows it. In ESC ESC, the second ESC starts a new command.
                foundEscape = (buffer_[i] == 0x1b);
            }


            // An '&' command wins over the other group even when that group comes first. For
            // example, ESC ( at 0 and ESC & at 10 gives 10.
            if (parmCmdIndex != -1)
            {
                Log.Debug("Commands will be inserted before first PCL Job Control Command");
                return parmCmdIndex;
            }

            if (jobIndex != -1)
            {
                Log.Debug("Commands will be inserted before first PCL Parameterized Command");
                return jobIndex;
            }

            // if there are no Job/Reset/Macro Commands found, insert to the beginning to overwrite any PCL Declarations
            Log.Debug("Commands will be inserted at the beginning of the data stream");
            return 0;
        }

        protected override BaseCommand CloneCommand()
        {
            // Value is rebuilt and RawValue is copied element by element, so the clone's bytes can
            // change without touching this command's. An empty RawValue is left null in the clone.
            PCLAddCommand cmd = new PCLAddCommand((string)this.Value);
            if (this.RawValue != null && this.RawValue.Length > 0)
            {
                cmd.RawValue = new byte[this.RawValue.Length];
                Array.Copy(this.RawValue, cmd.RawValue, this.RawValue.Length);
            }
            return cmd;
        }
    }
}
