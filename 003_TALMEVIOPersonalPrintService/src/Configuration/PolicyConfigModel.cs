/*
 * Policy switches for enabling policies, loading them at startup and the cost model, all on by
 * default.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class PolicyConfigModel
{
    public bool IsEnabled { get; set; } = true;
    public bool LoadAtStartup { get; set; } = true;
    public bool IsCostModelEnabled { get; set; } = true;
}
