/*
 * Printer install info extended with a PPD file name and an integer PPD hash.
 */
namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class PrinterCupsInstallInfo : PrinterInstallInfo
{
    public string PpdFile { get; set; }
    public int PpdHash { get; set; }
}
