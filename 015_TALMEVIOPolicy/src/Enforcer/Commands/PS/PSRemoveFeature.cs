/*
 * Names a PostScript feature whose content is to be removed within the configured Section. It
 * supplies logging, a description and a copy that keeps the Section.
 */
using System;using System.Collections.Generic;using System.Text.RegularExpressions;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PS
{
    public class PSRemoveFeature : PSCommand
    {
        public PSRemoveFeature()
        {
            Feature = new XmlString();
        }

        public PSRemoveFeature(String feature_)
        {
            Feature = feature_;
        }

        public XmlString Feature { get; set; }

        public override void LogCommandEnforcement()
        {
            Log.Debug(String.Format("Removing PostScript feature content: {0}", Feature));
        }

        public override string ToString()
        {
            return String.Format("PostScript Remove Feature Content - {0}", Feature);
        }

        protected override BaseCommand CloneCommand()
        {
            // Without the initializer, the copy would hold Section All from the PSCommand
            // constructor.
            return new PSRemoveFeature((string)Feature)
            {
                Section = Section
            };
        }
    }
}
