/*
 * Converts a client mode into the matching printer source type.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;

namespace TALMEVIO.Migration.Agent;

public static class ClientModeExtensions
{
	/// <summary>
	/// Modes other than PrintServer and Workstation map to Unknown.
	/// </summary>
	public static PrinterSourceType ToPrinterSourceMethod(this ClientMode mode) => mode switch
	{
		ClientMode.PrintServer => PrinterSourceType.Server,
		ClientMode.Workstation => PrinterSourceType.Workstation,
		_ => PrinterSourceType.Unknown,
	};
}
