/*
 * Deletes every "@PJL SET <Variable>" line from a PJL header string, matching the name without
 * regard to case. A line counts only when the text between the name and the first '=' on that same
 * line is blank (spaces or tabs). Lines whose name merely starts with Variable are kept.
 */
using System;using System.ComponentModel;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PJL
{
    public class PJLRemoveVariable : PJLCommand, ICloneable
    {
        public PJLRemoveVariable()
        {
            Variable = new XmlString();
        }

        public PJLRemoveVariable(string var_)
        {
            Variable = var_;
        }

        public XmlString Variable { get; set; }

        public override string Apply(string original_)
        {
            if (string.IsNullOrEmpty(Variable))
            {
                return original_;
            }

            int index = 0;
            string buffer = original_;
            string searchString = $"@PJL SET {Variable}";

            // index is not advanced after a removal, because the following text has moved into
            // that position and must be scanned again.
            while((index = buffer.IndexOf(searchString, index, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                int endLine = buffer.IndexOf('\n', index);
                // The search starts after the name and can find an '=' on a later line; the
                // endLine test below rejects that case.
                int indexOfEquals = buffer.IndexOf('=', index + searchString.Length);
                bool shouldRemove = true;

                // check to make sure there isn't other chars between the search query and the equals sign
                // this indicates that we've found a mid-level variable with the same prefix rather than a match
                if(indexOfEquals != -1 && (endLine == -1 || indexOfEquals < endLine))
                {
                    for(int i = index + searchString.Length; i < indexOfEquals; i++)
                    {
                        if(buffer[i] != ' ' && buffer[i] != '\t')
                        {
                            shouldRemove = false;
                            break;
                        }
                    }
                }
                else
                {
                    // With no '=' on the same line, for example a bare "@PJL SET DUPLEX", the line
                    // is kept.
                    shouldRemove = false;
                }
                
                // On the last, unterminated line, a valid match is cut from index to the end, and
                // the loop stops either way.
                if(endLine == -1)
                {
                    // no new lines after this matching command, so just check to see if match
                    // was a valid full command
                    if(shouldRemove)
                    {
                        buffer = buffer.Remove(index);
                    }
                    break;
                }
                
                if(shouldRemove)
                {
                    // The +1 removes the '\n' too, so "A\n@PJL SET DUPLEX=ON\nB" becomes "A\nB".
                    buffer = buffer.Remove(index, (endLine - index) + 1);
                } else
                {
                    // Resuming at the newline skips the rest of a kept line. For example, "@PJL
                    // SET DUPLEXMODE=ON" is kept for Variable DUPLEX because 'M' sits before the
                    // '='.
                    index = endLine;
                }
            }

            return buffer;
        }

        public override void LogCommandEnforcement()
        {
            Log.Debug(String.Format("Removing PJL variable: {0}", Variable));
        }

        public override string ToString()
        {
            return String.Format("PJL Remove Variable - {0}" , Variable);
        }

        protected override BaseCommand CloneCommand()
        {
            return new PJLRemoveVariable((string)Variable);
        }
    }
}
