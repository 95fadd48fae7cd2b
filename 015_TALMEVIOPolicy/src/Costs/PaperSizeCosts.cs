using System;

namespace TALMEVIO.Policy.Costs
{
    /// <summary>
    /// Costs associated with a paper size
    /// </summary>
    public class PaperSizeCosts
    {
        /// <summary>
        /// The paper size
        /// </summary>
        public String PaperSize
        {
            get;
            set;
        }

        /// <summary>
        /// Cost per page
        /// </summary>
        public double PaperCost
        {
            get;
            set;
        }

        /// <summary>
        /// Multiplier to use to calculate printer consumable costs (toner, ink, etc.)
        /// </summary>
        public double ConsumableMultiplier
        {
            get;
            set;
        }

        /// <summary>
        /// Total paper cost of <paramref name="totalPages_"/> pages
        /// </summary>
        /// <param name="totalPages_">Total number of pages to calculate paper cost for</param>
        /// <returns>Cost for paper</returns>
        public double GetPaperCost(int totalPages_)
        {
            // Example: 15 sheets at a PaperCost of 0.01 give 0.15. No rounding is done, and zero
            // or negative page counts pass straight through.
            return totalPages_ * this.PaperCost;
        }

        /// <summary>
        /// Total consumable costs for <paramref name="impressions_"/> impressions.
        /// </summary>
        /// <param name="impressions_">Total number of consumable impressions to calculate cost for</param>
        /// <param name="costsPerImpression_">Total cost per impression, as a factor of the cost of the impressions (see <seealso cref="PrinterConsumableCosts.GetConsumableCosts"/>)</param>
        /// <returns>Cost for consumables</returns>
        public double GetConsumableCosts(int impressions_, double costsPerImpression_)
        {
            // The per-impression rate comes from PrinterConsumableCosts.GetConsumableCosts; this
            // multiplier scales it by paper size, so a multiplier of 2 doubles the consumable cost
            // for the same number of impressions.
            return impressions_ * costsPerImpression_ * this.ConsumableMultiplier;
        }
    }
}
