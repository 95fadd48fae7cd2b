/*
 * Maps PostScript policy commands between a flat serializable form and four enforcer classes: add,
 * find-and-replace, remove feature and set feature. ToCommand chooses the class from the exact
 * CommandType string, parses Section into a PostScriptSection, copies the fields that class uses
 * and attaches conditions. ToSerializable writes the runtime class name and the section, then
 * copies back the same fields. Fields a command type does not use keep their defaults.
 */
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PS;
using TALMEVIO.Policy.Enforcer.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyPostScriptCommand: PolicyCommand
    {
        /// <summary>
        /// Holds a PostScriptSection as text. ToCommand parses it, and ToSerializable writes the
        /// enum's ToString.
        /// </summary>
        public string? Section { get; set; }

        public string? Command { get; set; }
        /// <summary>
        /// Read only by add commands.
        /// </summary>
        public bool AddToEnd { get; set; }

        /// <summary>
        /// Find and Replace are used only by find-and-replace commands.
        /// </summary>
        public string? Find { get; set; }

        public string? Replace { get; set; }

        /// <summary>
        /// Feature is used by both remove and set feature commands. Option, Content and the two
        /// wrappers are used only by set feature.
        /// </summary>
        public string? Feature { get; set; }

        public string? Option { get; set; }

        public string? Content { get; set; }

        public string? WrapperBefore { get; set; }

        public string? WrapperAfter { get; set; }

    }

    public static class PolicyPostScriptCommandExtensions
    {
        public static BaseCommand? ToCommand(this PolicyPostScriptCommand c)
        {
            // A null command or an unmatched CommandType returns null.
            switch (c?.CommandType)
            {
                case "PSAddCommand":
                    // Every case parses Section the same way, passing DocumentSetup as the second
                    // argument to ParseEnum.
                    var ps = new PSAddCommand
                    {
                        Section = c.Section.ParseEnum<PostScriptSection>(PostScriptSection.DocumentSetup),
                        Command = c.Command,
                        AddToEnd = c.AddToEnd
                    };
                    return ps.AddConditions(c)!;

                case "PSFindAndReplace":
                    var ps3 = new PSFindAndReplace
                    {
                        Section = c.Section.ParseEnum<PostScriptSection>(PostScriptSection.DocumentSetup),
                        Find = c.Find,
                        Replace = c.Replace
                    };
                    return ps3.AddConditions(c)!;

                case "PSRemoveFeature":
                    var ps4 = new PSRemoveFeature
                    {
                        Section = c.Section.ParseEnum<PostScriptSection>(PostScriptSection.DocumentSetup),
                        Feature = c.Feature
                    };
                    return ps4.AddConditions(c)!;

                case "PSSetFeature":
                    var ps5 = new PSSetFeature
                    {
                        Section = c.Section.ParseEnum<PostScriptSection>(PostScriptSection.DocumentSetup),
                        Feature = c.Feature,
                        Content = c.Content,
                        Option = c.Option,
                        WrapperAfter = c.WrapperAfter,
                        WrapperBefore = c.WrapperBefore
                    };
                    return ps5.AddConditions(c)!;

            }

            return null;

        }

        public static PolicyPostScriptCommand? ToSerializable(this PSCommand? c)
        {
            if (c is null)
                return null;

            var pol = new PolicyPostScriptCommand
            {
                CommandType = c.GetType().Name,
                Section = ((PostScriptSection)c.Section).ToString(),
                IncludeConditions = c.IncludeConditions?.ToSerializable(),
                ExcludeConditions = c.ExcludeConditions?.ToSerializable()
            };

            // Any other PSCommand subtype keeps only its type name, section and conditions.
            switch (c)
            {
                case PSAddCommand r:
                    pol.Command = r.Command;
                    pol.AddToEnd = r.AddToEnd;
                    break;

                case PSFindAndReplace r:
                    pol.Find = r.Find;
                    pol.Replace = r.Replace;
                    break;

                case PSRemoveFeature r:
                    pol.Feature = r.Feature;
                    break;

                case PSSetFeature r:
                    pol.Feature = r.Feature;
                    pol.Content = r.Content;
                    pol.Option = r.Option;
                    pol.WrapperAfter = r.WrapperAfter;
                    pol.WrapperBefore = r.WrapperBefore;
                    break;
            }

            return pol;
        }
    }
}
