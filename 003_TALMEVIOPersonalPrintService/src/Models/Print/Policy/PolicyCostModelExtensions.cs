/*
 * Converts between the serializable cost model and the CostProfile used for costing, in both
 * directions. On the way in, an entry whose printer type or paper size is named "default" becomes
 * the profile's default instead of a list item. On the way out, those defaults are appended to the
 * ordinary lists.
 */
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.Policy.Costs;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public static class PolicyCostModelExtensions
    {
        public static CostProfile ToCostProfile(this PolicyCostModel m)
        {
            var profile = new CostProfile { Currency = m.Currency };

            // A null PrinterTypes list just adds no printer consumables; PaperSizes is handled the
            // same way below.
            if (m.PrinterTypes is not null)
            foreach (var c in m.PrinterTypes)
            {
                var pcc = c.ToPrinterConsumableCosts();
                // The name comparison ignores case, so "Default" also matches. If several entries
                // match, each assignment overwrites the last, so the final one wins.
                if ("default".Equals(pcc.PrinterType, StringComparison.OrdinalIgnoreCase))
                    profile.DefaultPrinterConsumable = pcc;
                else
                    profile.PrinterConsumables.Add(pcc);
            }

            if (m.PaperSizes is not null)
            foreach (var p in m.PaperSizes)
            {
                var psc = p.ToPaperSizeCosts();
                if ("default".Equals(psc.PaperSize, StringComparison.OrdinalIgnoreCase))
                    profile.DefaultPaperSize = psc;
                else
                    profile.PaperSizes.Add(psc);
            }

            return profile;
        }

        public static PolicyCostModel ToSerializable(this CostProfile p)
        {
            var model = new PolicyCostModel
            {
                Currency = p.Currency,
                PaperSizes = p.PaperSizes.ToTransformedList(ps => ps.ToSerializable())!,
                PrinterTypes = p.PrinterConsumables.ToTransformedList(pt => pt.ToSerializable())!
            };

            // Defaults are added after the non-default entries, so they end up last in each list.
            if (p.DefaultPaperSize is not null) model.PaperSizes.Add(p.DefaultPaperSize.ToSerializable());
            if (p.DefaultPrinterConsumable is not null) model.PrinterTypes.Add(p.DefaultPrinterConsumable.ToSerializable());

            return model;
        }
    }
}
