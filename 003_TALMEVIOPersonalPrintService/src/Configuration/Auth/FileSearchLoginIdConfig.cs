/*
 * Holds a Platform (Any unless set), a Path and a Regex for the file-search login id settings.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Auth;

public class FileSearchLoginIdConfig
{
    public FileSearchLoginIdPlatform Platform { get; set; } = FileSearchLoginIdPlatform.Any;
    public string Path { get; set; }
    public string Regex { get; set; }
}
