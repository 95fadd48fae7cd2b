namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// "Customization": the look and the texts of the user interface.
/// </summary>
public class CustomizationConfiguration
{
    /// <summary>
    /// Key into <see cref="Themes"/> of the theme in use.
    /// </summary>
    public string ActiveTheme { get; set; } = "Default";

    /// <summary>
    /// Theme name to stylesheet path.
    /// </summary>
    public Dictionary<string, string> Themes { get; set; } = new();

    /// <summary>
    /// Extra stylesheets loaded after the theme.
    /// </summary>
    public List<string>? Stylesheets { get; set; } = new();

    /// <summary>
    /// Replacement texts: resource key to (culture name to text).
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> Strings { get; set; } = new();

    public PrinterInstallCustomization PrinterInstall { get; set; } = new();

    public class PrinterInstallCustomization
    {
        /// <summary>
        /// Offers the details of a printer installation in the add printer dialog.
        /// </summary>
        public bool AllowShowDetails { get; set; }
    }
}
