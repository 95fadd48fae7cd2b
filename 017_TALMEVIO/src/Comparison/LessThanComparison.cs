/*
 * Chooses between strict and inclusive less-than comparison.
 */
namespace TALMEVIO.Comparison
{
    public enum LessThanComparison { LessThan, LessThanOrEqualTo }
}
