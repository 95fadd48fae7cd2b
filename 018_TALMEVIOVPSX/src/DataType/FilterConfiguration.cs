namespace TALMEVIO.VPSX.DataType;

/// <summary>
/// One of a printer's nine filter slots: the program to run, the data type it applies to and its
/// arguments. All three are null when the slot is unused.
/// </summary>
public class FilterConfiguration
{
  public string? Command { get; set; }

  public string? DataType { get; set; }

  public string? Arguments { get; set; }
}
