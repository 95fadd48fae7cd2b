/*
 * Prices a print job from a cost profile. One overload turns job metadata and policy actions into
 * counts of impressions and pages plus color and economode flags. The other overload looks up a
 * printer consumable entry by driver and a paper entry by paper size, then adds the impression
 * cost to the physical paper cost. Both lookups fall back to the default entries. They throw when
 * nothing matches and no default is set, so a profile needs defaults to price unknown printers or
 * paper sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALMEVIO.Policy.Services;

namespace TALMEVIO.Policy.Costs
{
    public class CostProfile
    {
        /// <summary>
        /// Used by the lookups only when no list entry matches; if it is left null, an unmatched
        /// lookup throws.
        /// </summary>
        public PrinterConsumableCosts DefaultPrinterConsumable;
        public PaperSizeCosts DefaultPaperSize;
        public List<PrinterConsumableCosts> PrinterConsumables;
        public List<PaperSizeCosts> PaperSizes;

        public string Currency { get; set; }

        public CostProfile()
        {
            this.PrinterConsumables = new List<PrinterConsumableCosts>();
            this.PaperSizes = new List<PaperSizeCosts>();
        }

        /// <summary>
        /// Tries an exact case-insensitive match on PrinterType first, then takes the first entry
        /// whose PrinterType is a prefix of type_, so list order decides between several prefixes.
        /// For example, "HP LaserJet 4000" with no exact entry takes an entry of "HP LaserJet". A
        /// null or empty type_ skips both searches and goes straight to the default.
        /// </summary>
        public PrinterConsumableCosts GetConsumableCostsForPrinterType(string type_)
        {
            PrinterConsumableCosts cost = null;
            
            if (!String.IsNullOrEmpty(type_))
            {
                cost = this.PrinterConsumables.FirstOrDefault(
                    c => type_.Equals(c.PrinterType, StringComparison.OrdinalIgnoreCase));

                if (cost == null)
                {
                    cost = this.PrinterConsumables.FirstOrDefault(
                        c => type_.StartsWith(c.PrinterType, StringComparison.OrdinalIgnoreCase));
                }
            }

            if (cost == null)
            {
                if (this.DefaultPrinterConsumable == null)
                {
                    throw new Exception($"No printer consumable cost definition found matching printer type {type_} and no default costs defined");
                }

                cost = this.DefaultPrinterConsumable;
            }

            return cost;
        }

        /// <summary>
        /// Unlike the printer lookup, paper sizes match only exactly, ignoring case, with no prefix
        /// fallback.
        /// </summary>
        public PaperSizeCosts GetPaperCostsForPaperSize(string paperSize_)
        {
            PaperSizeCosts cost = null;

            if (!String.IsNullOrEmpty(paperSize_))
            {
                cost = this.PaperSizes.FirstOrDefault(
                    c => paperSize_.Equals(c.PaperSize, StringComparison.OrdinalIgnoreCase));
            }

            if (cost == null)
            {
                if (this.DefaultPaperSize == null)
                {
                    throw new Exception($"No paper size cost definition found matching paper size {paperSize_} and no default paper size costs defined");
                }

                cost = this.DefaultPaperSize;
            }

            return cost;
        }

        public double CalculateCost(
            int impressions_,
            int totalPages_,
            bool color_,
            bool economode_,
            string printerType_,
            string paperSize_)
        {
            var printerCost = this.GetConsumableCostsForPrinterType(printerType_);
            var paperCost = this.GetPaperCostsForPaperSize(paperSize_);

            double consumables = printerCost.GetConsumableCosts(color_, economode_);
            
            double impressionsCost = paperCost.GetConsumableCosts(impressions_, consumables);
            
            double physicalPaperCost = paperCost.GetPaperCost(totalPages_);

            return impressionsCost + physicalPaperCost;
        }

        /// <summary>
        /// ForceDuplex and ForceMonochrome can only move a job toward duplex and black-and-white,
        /// and economode comes from the policy alone. Impressions are pages times copies, so 10
        /// pages by 3 copies gives 30.
        /// </summary>
        public double CalculateCost(IJobMetadata job, Rules.RuleActions policyActions)
        {
            bool bwOrDuplex = job.IsDuplex || policyActions.ForceDuplex.Enabled;

            bool color = job.IsColor;
            if (policyActions.ForceMonochrome.Enabled)
            {
                color = false;
            }

            int impressions = job.Pages * job.Copies;
            int totalPages = PrintCalculator.GetTotalPages(
                job.Pages, job.Copies, bwOrDuplex);

            return this.CalculateCost(
                impressions,
                totalPages,
                color,
                policyActions.ForceEconomode.Enabled,
                job.Driver,
                job.PaperSize);
        }
    }
}
