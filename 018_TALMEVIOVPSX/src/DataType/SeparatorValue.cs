namespace TALMEVIO.VPSX.DataType;

/// <summary>
/// Separator at the start, end or both the start and end
/// </summary>
public enum SeparatorValue
{
    /// <summary>
    /// Both is Start and End combined, 1 and 2 giving 3.
    /// </summary>
    None = 0,
    Start = 1,
    End = 2,
    Both = 3
}
