using TALMEVIO.SNMP.MIB;

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// The state of a printer as read from its hrDeviceTable and hrPrinterTable rows.
	/// </summary>
	public class SNMP_PrinterStatus
	{
		public HostResources.DeviceStatus DeviceStatus { get; set; }

		public HostResources.PrinterStatus PrinterStatus { get; set; }

		public SNMP_PrinterErrorsDetected ErrorsDetected { get; set; }
	}
}
