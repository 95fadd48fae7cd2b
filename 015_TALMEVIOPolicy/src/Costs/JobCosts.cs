using TALMEVIO.Policy.Services;
using System;
using TALMEVIO.Logging;

namespace TALMEVIO.Policy.Costs
{
    /// <summary>
    /// The calculated costs of a job
    /// </summary>
    public class JobCosts
    {
        /// <summary>
        /// The currency type as defined by the cost profile
        /// </summary>
        public string Currency
        {
            get;
            set;
        }

        /// <summary>
        /// Printer cosntable costs of the job, as defined by the cost profile
        /// </summary>
        public PrinterConsumableCosts PrinterConsumableCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Paper costs of the job, as defined by the cost profile
        /// </summary>
        public PaperSizeCosts PaperSizeCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether there is sufficient data within the job to calculate costs
        /// </summary>
        public bool CanCalculate
        {
            get;
            set;
        }

        /// <summary>
        /// The options already selected in the job
        /// </summary>
        public SelectedOptions OptionsAlreadyEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The number of job pages
        /// </summary>
        public int Pages
        {
            get;
            set;
        }

        /// <summary>
        /// The number of job copies
        /// </summary>
        public int Copies
        {
            get;
            set;
        }

        /// <summary>
        /// The job options
        /// </summary>
        [Flags]
        public enum SelectedOptions
        {
            /// <summary>
            /// No options selected
            /// </summary>
            None = 0,
            /// <summary>
            /// Print in monochrome only
            /// </summary>
            Monochrome = 1,
            /// <summary>
            /// Print on both sides of the page
            /// </summary>
            Duplex = 2,
            /// <summary>
            /// Print in draft mode
            /// </summary>
            Economode = 4
        }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public JobCosts()
        {
            // Leaving CanCalculate false makes CalculateCost return NaN and CalculateFormattedCost
            // return an empty string for any options.
            this.CanCalculate = false;
        }

        /// <summary>
        /// Create a new job cost calculator
        /// </summary>
        /// <param name="profile_">The cost profile for this queue</param>
        /// <param name="job">the job</param>
        public JobCosts(CostProfile profile_, IJobMetadata job)
        {
            // Any exception while reading the profile or job, such as a null profile, job or
            // lookup result, is logged and leaves CanCalculate false instead of failing
            // construction.
            try
            {
                this.Currency = profile_.Currency;

                this.PrinterConsumableCosts = profile_.GetConsumableCostsForPrinterType(job.Driver);
                // The sum of all four rates is compared to zero within a tolerance so that
                // floating point noise still counts as "no costs set". A profile with any one
                // non-zero rate passes, even if the rate used for this job is zero.
                if (Math.Abs(this.PrinterConsumableCosts.MonochromeCost + this.PrinterConsumableCosts.ColorCost +
                    this.PrinterConsumableCosts.MonochromeEconomodeCost + this.PrinterConsumableCosts.ColorEconomodeCost - 0.0) < 0.000001)
                {
                    TALMEVIO.Logging.Log.Debug("All consumable costs set to zero.  Job costs will not be calculated.");
                    this.CanCalculate = false;
                    // Returning here skips the paper lookup and leaves Pages and Copies at zero,
                    // so nothing later may rely on them while CanCalculate is false.
                    return;
                }

                this.PaperSizeCosts = profile_.GetPaperCostsForPaperSize(job.PaperSize);

                // The flag records what the job already does; CalculateCost ORs it with the
                // requested options, so a request can add Monochrome, Duplex or Economode but
                // never remove one.
                if (!job.IsColor)
                {
                    this.OptionsAlreadyEnabled |= SelectedOptions.Monochrome;
                }

                if (job.IsDuplex)
                {
                    this.OptionsAlreadyEnabled |= SelectedOptions.Duplex;
                }

                if (job.IsEconomode)
                {
                    this.OptionsAlreadyEnabled |= SelectedOptions.Economode;
                }

                this.Pages = job.Pages;
                this.Copies = job.Copies;

                // Set last, so CanCalculate is true only when every earlier step finished without
                // an exception.
                this.CanCalculate = true;
            }
            catch (Exception ex)
            {
                TALMEVIO.Logging.Log.Warn("Error determining job costs: " + ex.Message);
                TALMEVIO.Logging.Log.Warn("Will not be able to present user with job costs");
                this.CanCalculate = false;
            }
        }

        /// <summary>
        /// Calculates the cost for a job and the set of options provided
        /// </summary>
        /// <param name="opts_">The options to use for costs</param>
        /// <returns>Cost, or Double.NaN if we can't calculate cost</returns>
        public double CalculateCost(SelectedOptions opts_)
        {
            if (!this.CanCalculate)
            {
                return Double.NaN;
            }

            // Options already indicated on the job are combined with the requested options
            bool isColor = !((this.OptionsAlreadyEnabled.HasFlag(SelectedOptions.Monochrome))
                || (opts_.HasFlag(SelectedOptions.Monochrome)));
            // Duplex only changes the sheet count passed to GetPaperCost; the impression count
            // below stays Pages * Copies either way.
            bool isDuplex = (this.OptionsAlreadyEnabled.HasFlag(SelectedOptions.Duplex))
                || (opts_.HasFlag(SelectedOptions.Duplex));
            bool isEconomode = (this.OptionsAlreadyEnabled.HasFlag(SelectedOptions.Economode))
                || (opts_.HasFlag(SelectedOptions.Economode));


            // Example: 10 pages and 3 copies give 30 impressions. The product is int arithmetic
            // and can overflow for very large jobs.
            var totalImpressions = this.Pages * this.Copies;
            var totalPages = PrintCalculator.GetTotalPages(this.Pages, this.Copies, isDuplex);
            var impressionCostMultiplier =
                this.PrinterConsumableCosts.GetConsumableCosts(isColor, isEconomode);

            // Example: 30 impressions at a rate of 0.02 with a ConsumableMultiplier of 1.5 cost 30
            // * 0.02 * 1.5 = 0.9.
            var impressionCost = this.PaperSizeCosts.GetConsumableCosts(totalImpressions, impressionCostMultiplier);
            var paperCost = this.PaperSizeCosts.GetPaperCost(totalPages);

            // The result is in the profile's currency; CalculateFormattedCost relies on the NaN
            // from the early return to tell "no cost" apart from a real zero.
            return impressionCost + paperCost;
        }

        /// <summary>
        /// Calculates the cost for a job and the set of options provided, and returns
        /// the results as formatted string
        /// </summary>
        /// <param name="opts_">the options to use for cost</param>
        /// <returns>Currency formatted cost, or empty string if costs could not be calculated</returns>
        public string CalculateFormattedCost(SelectedOptions opts_)
        {
            double cost = CalculateCost(opts_);
            if (Double.IsNaN(cost))
            {
                return String.Empty;
            }

            return CurrencyFormatter.FormatByISOCurrencySumbol(cost, this.Currency);
        }
    }
}
