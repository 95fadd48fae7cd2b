namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Outcome of a TCP port check made by PrinterScan.IsPortOpen.
	/// </summary>
	public enum PortScanResult
	{
		PortIsOpen,
		ScanTimedOut,
		ConnectionRefused,
		UnknownError
	}
}
