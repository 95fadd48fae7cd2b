/*
 * Replaces every occurrence of one text with another in a PJL header string. Logging and ToString
 * show both texts in quotes, and cloning copies the two values into a new command.
 */
using System;using System.Collections.Generic;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PJL
{
    public class PJLFindReplace : PJLCommand, ICloneable
    {
        public XmlString Find { get; set; }
        public XmlString Replace { get; set; }

        public PJLFindReplace()
        {
            Find = new XmlString();
            Replace = new XmlString();
        }

        public PJLFindReplace(String find_, String replace_)
        {
            Find = find_;
            Replace = replace_;
        }

        /// <summary>
        /// Plain, case-sensitive replacement of every match; an empty Find leaves the header as is.
        /// </summary>
        public override string Apply(string original_)
        {
            if (string.IsNullOrEmpty(Find))
            {
                return original_;
            }

            // If Replace converts to an empty string, each match is deleted; for example, Find
            // "DUPLEX=ON" then disappears from the header. A null original_ throws here, because
            // Find is known to be non-empty.
            return original_.Replace(Find, Replace);
        }

        public override void LogCommandEnforcement()
        {
            Log.Debug(String.Format("Replacing PJL - Find = '{0}', Replace = '{1}'", Find, Replace));
        }

        public override string ToString()
        {
            return String.Format("PJL Find/Replace - Find: '{0}', Replace: '{1}'" , Find, Replace);
        }

        protected override BaseCommand CloneCommand()
        {
            return new PJLFindReplace((string)Find, (string)Replace);
        }
    }
}
