using System;

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Conditions reported in hrPrinterDetectedErrorState (RFC 2790, bits 8 to 14 added by
	/// RFC 3805). Each printer_ flag has the value 1 shifted by its bit number in the MIB, where
	/// bit 0 is the most significant bit of the first octet. error_Other is set besides them when
	/// any condition that stops printing is present, as opposed to warnings such as low paper.
	/// </summary>
	[Flags]
	public enum SNMP_PrinterErrorsDetected
	{
		None = 0,
		/// <summary>lowPaper(0)</summary>
		printer_LowPaper = 1 << 0,
		/// <summary>noPaper(1)</summary>
		printer_InputMediaIsEmpty = 1 << 1,
		/// <summary>lowToner(2)</summary>
		printer_LowInk = 1 << 2,
		/// <summary>noToner(3)</summary>
		printer_OutOfInk = 1 << 3,
		/// <summary>doorOpen(4)</summary>
		printer_OutputMediaLeftOpen = 1 << 4,
		/// <summary>jammed(5)</summary>
		printer_InputMediaJam = 1 << 5,
		/// <summary>offline(6)</summary>
		printer_Offline = 1 << 6,
		/// <summary>serviceRequested(7)</summary>
		printer_ServiceRequested = 1 << 7,
		/// <summary>inputTrayMissing(8): no paper can be fed from the missing tray</summary>
		printer_OutOfPaper = 1 << 8,
		/// <summary>outputTrayMissing(9)</summary>
		printer_OutputTrayMissing = 1 << 9,
		/// <summary>markerSupplyMissing(10)</summary>
		printer_MarkerSupplyMissing = 1 << 10,
		/// <summary>outputNearFull(11)</summary>
		printer_OutputMediaNearlyFull = 1 << 11,
		/// <summary>outputFull(12)</summary>
		printer_OutputMediaIsFull = 1 << 12,
		/// <summary>inputTrayEmpty(13)</summary>
		printer_InputTrayEmpty = 1 << 13,
		/// <summary>overduePreventMaint(14)</summary>
		printer_OverduePreventMaint = 1 << 14,
		/// <summary>Set when any of the conditions that stop printing is present.</summary>
		error_Other = 1 << 16
	}
}
