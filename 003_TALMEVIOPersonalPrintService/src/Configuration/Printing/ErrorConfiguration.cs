/*
 * Holds the printing error popup settings, created with their defaults when not configured.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class ErrorConfiguration
{
    public PrintingErrorPopupErrorConfiguration PrintingErrorPopup { get; set; } = new();
}
