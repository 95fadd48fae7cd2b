/*
 * Holds a find text and a replace text for PostScript content, along with the target Section. The
 * class only logs, describes and clones the pair, and the copy keeps Section.
 */
using System;using System.Collections.Generic;using System.Text.RegularExpressions;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PS
{
    public class PSFindAndReplace : PSCommand
    {
        public XmlString Find { get; set; }
        public XmlString Replace { get; set; }

        public PSFindAndReplace()
        {
            Find = new XmlString();
            // Both texts start as empty XmlString objects, so a command built this way never holds
            // null Find or Replace.
            Replace = new XmlString();
        }

        public PSFindAndReplace(string find_, string replace_)
        {
            Find = find_;
            Replace = replace_;
        }


        public override void LogCommandEnforcement()
        {
            Log.Debug(String.Format("Replacing '{0}' with '{1}' in section {2}", Find, Replace, Section));
        }

        public override string ToString()
        {
            return String.Format("PostScript Find/Replace - Section: {0}, Find: '{1}', Replace: '{2}'",
                Section.ToString(),
                Find,
                Replace);
        }

        protected override BaseCommand CloneCommand()
        {
            // Section is copied after construction; otherwise the clone would carry the All
            // default set by PSCommand.
            return new PSFindAndReplace((string)Find, (string)Replace)
            {
                Section = Section
            };
        }
    }
}
