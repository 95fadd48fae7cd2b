namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Options passed to the SNMP scan and checked by PrinterScan; all default to off.
	/// </summary>
	public class PrinterScanOptions
	{
		/// <summary>
		/// Gets or sets an indication of whether or not PrinterScan should attempt to retrieve DNS host names via DNS.
		/// </summary>
		public bool RetrieveDnsNames { get; set; } = false;

		/// <summary>
		/// Gets or sets an indication of whether or not PrinterScan should detect Windows print servers sharing LPD through a print spooler.
		/// </summary>
		/// <remarks>
		/// While not technically a printer, Windows print servers may respond to LPD queuing requests since they can share printers in that way. By default, PrinterScan will not detect those.
		/// </remarks>
		public bool DetectWindowsPrintServers { get; set; } = false;
	}
}
