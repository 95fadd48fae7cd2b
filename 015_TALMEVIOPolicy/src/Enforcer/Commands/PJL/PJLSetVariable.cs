/*
 * Sets a PJL variable in a header string. The first "@PJL SET <Variable>" line with a whole-name
 * match is replaced by "@PJL SET <Variable>=<Value>\n". When there is no such line, the new line
 * is added through AppendPJLCommand before any ENTER LANGUAGE line. Later matching lines stay as
 * they are.
 */
using System;using System.Collections.Generic;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.PDL;
using TALMEVIO.Policy.Enforcer.Serialization;

namespace TALMEVIO.Policy.Enforcer.Commands.PJL
{
    public class PJLSetVariable : PJLCommand
    {
        public PJLSetVariable()
        {
            Variable = new XmlString();
            Value = new XmlString();
        }

        public PJLSetVariable(String var_, String value_)
        {
            Variable = var_;
            Value = value_;
        }

        public XmlString Variable { get; set; }
        public XmlString Value { get; set; }

        public override string Apply(string original_)
        {
            if (string.IsNullOrEmpty(Variable))
            {
                return original_;
            }

            string buffer = original_;
            // Matching requires the whole name, so for DENSITY a line "@PJL SET DENSITYX=..." is
            // not replaced.
            string toSearch = $"@PJL SET {Variable}";
            // Built from Variable as configured, so a replaced line takes this spelling and case,
            // with no spaces around '='.
            String sub = String.Format("{0}={1}\n", toSearch, Value);    
            int index = buffer.IndexOf(toSearch, 0, StringComparison.OrdinalIgnoreCase);
            // A following letter, digit or '_' marks a longer name, so the search moves on. A
            // match at the very end of the string counts as whole.
            while (index != -1 && index + toSearch.Length < buffer.Length
                && (char.IsLetterOrDigit(buffer[index + toSearch.Length]) || buffer[index + toSearch.Length] == '_'))
            {
                index = buffer.IndexOf(toSearch, index + 1, StringComparison.OrdinalIgnoreCase);
            }

            if (index == -1)
            {
                // For example, DUPLEX=ON applied to "@PJL JOB\n@PJL ENTER LANGUAGE=PCL\n" gives
                // "@PJL JOB\n@PJL SET DUPLEX=ON\n@PJL ENTER LANGUAGE=PCL\n".
                buffer = AppendPJLCommand(buffer, sub);
            }
            else
            {
                int endIndex = buffer.IndexOf('\n', index);

                if (endIndex == -1)
                {
                    // An unterminated last line is cut to the end; the inserted sub then ends with
                    // a newline the old line lacked.
                    buffer = buffer.Remove(index);
                }
                else
                {
                    // Removing through the '\n' swaps the whole old line for sub. For example,
                    // "@PJL SET duplex = OFF\n" becomes "@PJL SET DUPLEX=ON\n".
                    buffer = buffer.Remove(index, endIndex - index + 1);
                }
                buffer = buffer.Insert(index, sub);
            }
            
            return buffer;
            
        }

        public override void LogCommandEnforcement()
        {
           Log.Debug(String.Format("Setting PJL variable: {0} = {1}", Variable, Value));
        }

        public override string ToString()
        {
            return String.Format("PJL Set - {0} = {1}", Variable, Value);
        }

        protected override BaseCommand CloneCommand()
        {
            return new PJLSetVariable((string)Variable, (string)Value);
        }
    }
}
