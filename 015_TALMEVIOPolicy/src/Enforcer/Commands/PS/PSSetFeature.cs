/*
 * Describes a PostScript feature setting: feature name, option, content, and texts to wrap before
 * and after it, by default in the DocumentSetup section. GetBeginFeatureLine builds the
 * "%%BeginFeature:" line for the setting. PSCommand.GetBeginFeatureType reads back the feature
 * part of that line.
 */
using System;using System.Collections.Generic;using System.Text.RegularExpressions;using System.Xml.Serialization;
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands.PS
{
    public class PSSetFeature : PSCommand
    {
        public PSSetFeature()
        {
            Feature = new XmlString();
            Option = new XmlString();
            Content = new XmlString();
            // Only this constructor sets DocumentSetup. The five-argument one keeps PSCommand's
            // All default, which is why CloneCommand sets Section explicitly.
            Section = PostScriptSection.DocumentSetup;
            WrapperBefore = new XmlString();
            WrapperAfter = new XmlString();
        }

        public PSSetFeature(String feature_, String option_, String content_, String wrapperBefore_, String wrapperAfter_)
        {
            Feature = feature_;
            Option = option_;
            Content = content_;
            WrapperBefore = wrapperBefore_;
            WrapperAfter = wrapperAfter_;
        }

        public XmlString Feature { get; set; }
        public XmlString Option { get; set; }
        public XmlString Content { get; set; }
        public XmlString WrapperBefore { get; set; }
        public XmlString WrapperAfter { get; set; }

        public override void LogCommandEnforcement()
        {
            Log.Debug(String.Format("Setting PostScript feature: {0}", Feature));
        }

        public string GetBeginFeatureLine()
        {
            // For example, Feature "*Duplex" with Option "DuplexTumble" gives "%%BeginFeature:
            // *Duplex DuplexTumble". With an empty option, the line ends after the feature.
            if (String.IsNullOrEmpty(Option))
            {
                return String.Format("{0} {1}", "%%BeginFeature:", Feature);
            }
            return String.Format("{0} {1} {2}", "%%BeginFeature:", Feature, Option);
        }

        public override string ToString()
        {
            return String.Format("PostScript Set Feature - {0} {1}", Feature, Option);
        }

        protected override BaseCommand CloneCommand()
        {
            return new PSSetFeature((string)Feature, (string)Option, (string)Content, (string)WrapperBefore, (string)WrapperAfter)
            {
                Section = Section
            };
        }
    }
}
