/*
 * Ties a local printer to its VPSX printer and mapping, and builds the name shown for it.
 */
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
	public class LocalVpsxPrinter
	{
		public LocalPrinter LocalPrinter { get; set; }
		public LocalVpsxPrinterMapping LocalVpsxPrinterMapping { get; set; }
		public VpsxPrinter VpsxPrinter { get; set; }

		public bool IsDefault { get; set; }
		public bool IsLoadFailed { get; set; }

		public string FormattedDisplayName()
		{
			var displayName = LocalPrinter?.DisplayName;
			if (string.IsNullOrEmpty(displayName))
			{
				displayName = VpsxPrinter?.Printer;
			}
			else if (displayName.StartsWith(@"\\"))
			{
				// A UNC-style name with exactly two parts, such as \\srv\laser, becomes "laser on
				// srv". Other shapes are left as they are.
				var strings = displayName[2..].Split('\\');
				if (strings.Length == 2)
				{
					displayName = $"{strings[1]} on {strings[0]}";
				}
			}
			return displayName;
		}
	}
}
