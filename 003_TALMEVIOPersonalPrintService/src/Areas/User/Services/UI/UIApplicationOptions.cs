/*
 * Settings for launching the UI executable: its path, a leading argument and a working directory.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public class UIApplicationOptions
{
    public string ExecutablePath { get; set; }

    public string? PrefixArguments { get; set; } = "";

    public string? WorkingDirectory { get; set; }
}
