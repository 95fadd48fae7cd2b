/*
 * Separator kinds, and a three-state flag where zero is Unknown, not False.
 */
namespace TALMEVIO.PrinterQuery
{
    public enum SeparatorType
    {
        Unknown = 0,
        Tab = 1, 
        Comma = 2
    }

    public enum CapabilityFlag : byte
    {
        Unknown = 0,
        True = 1,
        False = 2
    }
}
