/*
 * Groups the five policy actions a job can carry and converts them to and from the engine's
 * RuleActions. ToRuleActions starts from a fresh RuleActions and overlays each non-null entry.
 * ToSerializable maps each action back, leaving disabled ones null.
 */
using TALMEVIO.Policy;
using TALMEVIO.Policy.Rules;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyActions
    {
        public PolicyAction Monochrome { get; set; }

        public PolicyAction Duplex { get; set; }

        public PolicyAction Economode { get; set; }

        public PolicyAction DoNotPrint { get; set; }

        public PolicyAction Divert { get; set; }
    }

    public static class PolicyActionsExtensions
    {
        public static RuleActions ToRuleActions(this PolicyActions? a)
        {
            var actions = new RuleActions();

            // A null set yields a fresh RuleActions rather than null, so callers always get an
            // object to read.
            if (a == null) {
                return actions;
            }

            // Null entries are skipped, and the matching action keeps whatever the freshly
            // constructed RuleActions holds.
            a.Monochrome?.Apply(actions.ForceMonochrome);
            a.Duplex?.Apply(actions.ForceDuplex);
            a.Economode?.Apply(actions.ForceEconomode);
            a.DoNotPrint?.Apply(actions.DoNotPrint);
            a.Divert?.Apply(actions.Divert);

            return actions;
        }

        public static PolicyActions ToSerializable(this RuleActions a)
        {
            var actions = new PolicyActions();

            // Disabled actions come back null, so a round trip turns a disabled action into an
            // absent one, which ToRuleActions then leaves at the fresh default.
            actions.Monochrome = a.ForceMonochrome?.ToSerializable();
            actions.Duplex = a.ForceDuplex?.ToSerializable();
            actions.Economode = a.ForceEconomode?.ToSerializable();
            actions.DoNotPrint = a.DoNotPrint?.ToSerializable();
            actions.Divert = a.Divert?.ToSerializable();

            return actions;
        }
    }
}
