using System;

namespace TALMEVIO.Policy.Costs
{
    /// <summary>
    /// Costs associated with a PrinterType
    /// </summary>
    public class PrinterConsumableCosts
    {
        /// <summary>
        /// The printer type these costs are associated with
        /// </summary>
        public String PrinterType
        {
            get;
            set;
        }

        /// <summary>
        /// Cost for monochrome impressions
        /// </summary>
        public double MonochromeCost
        {
            get;
            set;
        }

        /// <summary>
        /// Cost for color impressions
        /// </summary>
        public double ColorCost
        {
            get;
            set;
        }

        /// <summary>
        /// Cost for monochrome draft impressions
        /// </summary>
        public double MonochromeEconomodeCost
        {
            get;
            set;
        }

        /// <summary>
        /// Cost for color draft impressions
        /// </summary>
        public double ColorEconomodeCost
        {
            get;
            set;
        }

        /// <summary>
        /// Retrieves the appropriate cost for a given printer consumable type
        /// </summary>
        /// <param name="color_">Whether cost for a color page</param>
        /// <param name="economode_">Whether cost for a draft page</param>
        /// <returns>Cost</returns>
        public double GetConsumableCosts(bool color_, bool economode_)
        {
            // The colour and draft combination is tested first because the single-flag branches
            // below would otherwise catch it. Monochrome is the fallback when neither colour is
            // requested.
            if (color_ && economode_)
            {
                return this.ColorEconomodeCost;
            }
            else if (color_)
            {
                return this.ColorCost;
            }
            else if (economode_)
            {
                // Reached only for monochrome draft pages; a MonochromeEconomodeCost of zero makes
                // those impressions free even when the other rates are set.
                return this.MonochromeEconomodeCost;
            }
            else
            {
                return this.MonochromeCost;
            }
        }
    }
}
