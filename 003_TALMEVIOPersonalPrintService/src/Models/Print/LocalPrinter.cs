/*
 * Names an installed printer. When built from Win32 printer info, both names start as the
 * printer's name.
 */
using TALMEVIO.Win32.Print;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
	public class LocalPrinter
	{
		public LocalPrinter() { }

		[SupportedOSPlatform("windows")]
		public LocalPrinter(PrinterInfo printerInfo)
		{
			FullName = printerInfo.Name;
			DisplayName = printerInfo.Name;
		}

		public string FullName { get; set; }
		public string DisplayName { get; set; }
	}
}
