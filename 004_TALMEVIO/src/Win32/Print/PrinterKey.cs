namespace TALMEVIO.Win32.Print;

/// <summary>
/// One printer data key with its values and subkeys, as read by Printer.GetPrinterDataKeys.
/// </summary>
public class PrinterKey
{
    public PrinterKey(string name, PrinterKey? parent)
    {
        Name = name;
        Parent = parent;
    }

    public string Name { get; }

    public PrinterKey? Parent { get; }

    /// <summary>
    /// The key path from the top, joined with backslashes, for example "PrinterDriverData\Forms".
    /// </summary>
    public string FullPath => Parent == null ? Name : Parent.FullPath + "\\" + Name;

    /// <summary>
    /// Value names compare case-insensitively, as in the registry.
    /// </summary>
    public Dictionary<string, object?> Values { get; } = new(StringComparer.OrdinalIgnoreCase);

    public List<PrinterKey> SubKeys { get; } = [];
}
