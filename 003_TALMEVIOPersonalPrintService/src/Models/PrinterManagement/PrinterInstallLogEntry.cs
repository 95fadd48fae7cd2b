/*
 * Holds one line of printer install log text with its line number.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
	public class PrinterInstallLogEntry
	{
		public string Text { get; set; }
		public int LineNumber { get; set; }
	}
}
