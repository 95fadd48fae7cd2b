/*
 * Base for commands that edit the PJL header as text, tagged for every PDL. AppendPJLCommand adds
 * one line ahead of the first ENTER LANGUAGE line, or at the end when there is none.
 */
using System;using TALMEVIO.PDL;

namespace TALMEVIO.Policy.Enforcer.Commands.PJL
{
    public abstract class PJLCommand : StringModifierCommand
    {
        public PJLCommand()
        {
            this.PDL = TALMEVIO.PDL.PDLType.All;
        }


        public string AppendPJLCommand(string original_, string cmd_)
        {
            string buffer = original_ ?? String.Empty;

            if (String.IsNullOrEmpty(cmd_))
            {
                return buffer;
            }

            String cmd = cmd_;
            // Forcing a trailing newline keeps the added text on a line of its own.
            if (cmd[cmd.Length - 1] != '\n')
            {
                cmd += '\n';
            }

            //Don't allow apply to be called after a language has entered PJL mode
            int index = buffer.IndexOf("@PJL ENTER LANGUAGE");
            // The search is case-sensitive, so an ENTER LANGUAGE line in lower case is not found
            // and the command is appended instead.
            if (index != -1)
            {
                // For example, "a\n@PJL ENTER LANGUAGE=PCL" plus "X" gives "a\nX\n@PJL ENTER
                // LANGUAGE=PCL".
                buffer = buffer.Insert(index, cmd);
            }
            else
            {
                // An unterminated last line is closed first, so "a" plus "X" becomes "a\nX\n"
                // rather than "aX\n".
                if (buffer.Length > 0 && buffer[buffer.Length - 1] != '\n')
                {
                    buffer += '\n';
                }
                buffer += cmd;
            }

            return buffer;
        }
    }
}
