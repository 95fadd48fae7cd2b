/*
 * Holds a PostScript text to add, an AddToEnd flag, and the target Section inherited from
 * PSCommand. This class only logs, describes and clones the command, and the clone keeps Section.
 */
using System;using System.Collections.Generic;using System.Text.RegularExpressions;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PS
{
    public class PSAddCommand : PSCommand
    {
        public PSAddCommand()
        {
            Command = new XmlString();
            // Section stays at the All default set by the PSCommand constructor.
            AddToEnd = false;
        }

        public PSAddCommand(string command_, bool addToEnd_)
        {
            Command = command_;
            AddToEnd = addToEnd_;
        }


        public XmlString Command { get; set; }
        public bool AddToEnd { get; set; }

        public override void LogCommandEnforcement()
        {
            Log.Debug(String.Format("Adding PostScript command to {0} section: {1}", Section, Command));
        }

        public override string ToString()
        {
            return String.Format("PostScript Add - Section: {0}, Command: '{1}'", Section.ToString(), Command);
        }

        protected override BaseCommand CloneCommand()
        {
            // Section is set after construction because the constructor does not take it; without
            // this the clone would fall back to All.
            return new PSAddCommand((string)Command, AddToEnd)
            {
                Section = Section
            };
        }
    }
}
