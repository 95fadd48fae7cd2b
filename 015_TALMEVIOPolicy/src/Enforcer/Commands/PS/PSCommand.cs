/*
 * Base for PostScript commands, tagged for PS jobs with Section defaulting to All. It also has a
 * helper that reads the feature type out of a "%%BeginFeature:" comment line.
 */
using System;
using TALMEVIO.PDL;

namespace TALMEVIO.Policy.Enforcer.Commands.PS
{
    public abstract class PSCommand : BaseCommand
    {
        protected PSCommand()
        {
            this.PDL = PDLType.PS;
            this.Section = PostScriptSection.All;
        }

        public PostScriptSection Section { get; set; }

        public static string GetBeginFeatureType(string line_)
        {
            if (!line_.StartsWith("%%BeginFeature:"))
            {
                return null;
            }

            //Begin Feature types must be in the format:
            // %%BeginFeature: FeatureType [FeatureOption]
            string result = line_.Substring("%%BeginFeature:".Length).Trim();
            // For example, "%%BeginFeature: *Duplex DuplexNoTumble" yields "*Duplex". A bare
            // "%%BeginFeature:" yields null, as does any line that does not start with that prefix
            // in exactly that case.
            int spaceIndex = result.IndexOfAny(new[] { ' ', '\t' });
            if (spaceIndex != -1)
            {
                result = result.Substring(0, spaceIndex);
            }

            if (result.Length > 0)
            {
                return result;
            }
            return null;
        }



    }
}
