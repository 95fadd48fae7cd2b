/*
 * Converts paper size cost entries between the serializable form, where cost and multiplier are
 * untyped objects, and PaperSizeCosts, which holds doubles.
 */
using TALMEVIO.Policy.Costs;

namespace TALMEVIO.PersonalPrint.Service.Models.Print.Policy
{
    public class PolicyPaperSizeCosts
    {
        public string PaperSize { get; set; }
        public object PaperCost { get; set; }
        public object ConsumableMultiplier { get; set; }
    }

    public static class PolicyPaperSizeCostExtensions
    {
        public static PaperSizeCosts ToPaperSizeCosts(this PolicyPaperSizeCosts c) 
        {
            return new PaperSizeCosts
            {
                PaperSize = c.PaperSize,
                PaperCost = c.PaperCost.ToDouble(),
                ConsumableMultiplier = c.ConsumableMultiplier.ToDouble()
            };
        }

        /// <summary>
        /// Outward, the numbers are copied as they are into the object properties.
        /// </summary>
        public static PolicyPaperSizeCosts ToSerializable(this PaperSizeCosts c) =>
            new()
            {
                PaperSize = c.PaperSize,
                PaperCost = c.PaperCost,
                ConsumableMultiplier = c.ConsumableMultiplier
            };

    }
}
