/*
 * Chooses between strict and inclusive greater-than comparison.
 */
namespace TALMEVIO.Comparison
{
    public enum GreaterThanComparison { GreatThan, GreatThanOrEqualTo }
}
