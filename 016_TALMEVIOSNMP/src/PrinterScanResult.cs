using System;
using System.Collections.Generic;
using System.Net;

namespace TALMEVIO.SNMP
{
	public class PrinterScanResult
	{
		/// <summary>
		/// Only DefinitelyAPrinter leads PrinterScan.ScanIP to probe ports and fetch details.
		/// </summary>
		public enum ResultType
		{
			/// <summary>
			/// The device being scanned is definitely a printer based on what was returned from the SNMP query.
			/// </summary>
			DefinitelyAPrinter,
			/// <summary>
			/// The device being scanned is most likely a printer, but the SNMP query returned unexpected values, suggesting it may not in fact be printer.
			/// </summary>
			PossiblyAPrinter,
			/// <summary>
			/// The device being scanned is almost certainly not a printer, given the values returned by the SNMP query.
			/// </summary>
			NotAPrinter,
			/// <summary>
			/// No response to the scan was received via SNMP, but there is a possibility that the device is still a printer based on other available data, in which case consumers should attempt to connect to the printer and retrieve the necessary device data.
			/// </summary>
			NoResponse,
			/// <summary>
			/// While not technically a printer, this device may respond to LPD queuing requests since it can share printers in that way. By default, PrinterScan will not detect those.
			/// </summary>
			WindowsPrintServer
		}

		public IPAddress IPAddress { get; set; }

		/// <summary>
		/// Defaults to NotAPrinter, so a result never updated counts as not a printer.
		/// </summary>
		public ResultType Result { get; set; } = ResultType.NotAPrinter;

		public NetworkPrinter NetworkPrinter { get; set; }

		/// <summary>
		/// Errors from every stage collect here; a result can have errors and still describe a
		/// printer.
		/// </summary>
		public List<String> Errors { get; private set; } = new List<string>();
	}
}
