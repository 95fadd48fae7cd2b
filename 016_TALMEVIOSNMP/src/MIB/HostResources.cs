using TALMEVIO.SNMP.BER;
namespace TALMEVIO.SNMP.MIB;
/// <summary>Class <c>HostResources</c> static class to represent RFC 2790 Host-Resources-MIB</summary>
/// <remarks>
/// Class <c>HostResources</c> class used to represent the Host-Resources-MIB.
/// The full MIB for this is the entire dotted string formatted: 1.3.6.1.2.1.25
/// </remarks>
public static class HostResources
{
	/// <summary>Static class constant: Index Column value for the hrDeviceTable</summary>
	public static uint hrDeviceIndexCol = 1;
	/// <summary>Static class constant: Type Column value for the hrDeviceTable</summary>
	public static uint hrDeviceTypeCol = 2;
	/// <summary>Static class constant: Description Column value for the hrDeviceTable</summary>
	public static uint hrDeviceDescrCol = 3;
	/// <summary>Static class constant: ID Column value for the hrDeviceTable</summary>
	public static uint hrDeviceIDCol = 4;
	/// <summary>Static class constant: Status Column value for the hrDeviceTable</summary>
	public static uint hrDeviceStatusCol = 5;
	/// <summary>Static class constant: Errors Column value for the hrDeviceTable</summary>
	public static uint hrDeviceErrorsCol = 6;

	/// <summary>Base function that points to the Host-Resources-MIB hrDeviceTable at the root level</summary>
	/// <returns> OID that points to the hrDeviceTable</returns>
	public static OID hrDeviceTable() { return new OID([1, 3, 6, 1, 2, 1, 25, 3, 2]); }

	/// <summary>function that points to the Host-Resources-MIB hrDeviceTable Column and optionally a specific Row</summary>
	/// <param name="col_">Column in the table</param>
	/// <param name="row_">specific table row</param>
	/// <returns> OID that points to the hrDeviceTable</returns>
	public static OID hrDeviceColumn(uint col_, uint? row_ = null)
	{
		// With no row the OID names the whole column, for walking it; with a row it names a single
		// cell, for example column 3 row 7 gives 1.3.6.1.2.1.25.3.2.1.3.7.
		if (row_ == null) return new OID([1, 3, 6, 1, 2, 1, 25, 3, 2, 1, col_]);
		// The cast only takes place after the null check above, so it cannot throw.
		return new OID([1, 3, 6, 1, 2, 1, 25, 3, 2, 1, col_, (uint)row_]);
	}

	/// <summary>function that points to the Host-Resources-MIB hrDeviceTable Index column and optionally a specific Row</summary>
	/// <param name="row_">specific table row</param>
	/// <returns> OID that points to the hrDeviceTable Index column</returns>
	public static OID hrDeviceIndex(uint? row_ = null) { return hrDeviceColumn(hrDeviceIndexCol, row_); }

	/// <summary>function that points to the Host-Resources-MIB hrDeviceTable Type column and optionally a specific Row</summary>
	/// <param name="row_">specific table row</param>
	/// <returns> OID that points to the hrDeviceTable Type column</returns>
	public static OID hrDeviceType(uint? row_ = null) { return hrDeviceColumn(hrDeviceTypeCol, row_); }

	/// <summary>function that points to the Host-Resources-MIB hrDeviceTable Description column and optionally a specific Row</summary>
	/// <param name="row_">specific table row</param>
	/// <returns> OID that points to the hrDeviceTable Description column</returns>
	public static OID hrDeviceDescr(uint? row_ = null) { return hrDeviceColumn(hrDeviceDescrCol, row_); }

	/// <summary>function that points to the Host-Resources-MIB hrDeviceTable ID column and optionally a specific Row</summary>
	/// <param name="row_">specific table row</param>
	/// <returns> OID that points to the hrDeviceTable ID column</returns>
	public static OID hrDeviceID(uint? row_ = null) { return hrDeviceColumn(hrDeviceIDCol, row_); }

	/// <summary>function that points to the Host-Resources-MIB hrDeviceTable Status column and optionally a specific Row</summary>
	/// <param name="row_">specific table row</param>
	/// <returns> OID that points to the hrDeviceTable Status column</returns>
	public static OID hrDeviceStatus(uint? row_ = null) { return hrDeviceColumn(hrDeviceStatusCol, row_); }

	/// <summary>function that points to the Host-Resources-MIB hrDeviceTable Errors column and optionally a specific Row</summary>
	/// <param name="row_">specific table row</param>
	/// <returns> OID that points to the hrDeviceTable Errors column</returns>
	public static OID hrDeviceErrors(uint? row_ = null) { return hrDeviceColumn(hrDeviceErrorsCol, row_); }

	/// <summary>Enum: generic device status states for hrDeviceStatus column as per RFC 2790 </summary>
	/// <remarks>
	/// Enum <c>DeviceStatus</c> enumerate for generic device status values uses for the 'Status' column of the hrDeviceTable (<c>hrDeviceStatus</c>)
	/// </remarks>
	public enum DeviceStatus
	{
		/// <summary>Default constant: Invalid, utilized for undefined enum values </summary>
		Invalid = 0,
		/// <summary>enum entry for hrDeviceStatus = 1 value pair </summary>
		Unknown = 1,
		/// <summary>enum entry for hrDeviceStatus = 2 value pair </summary>
		Running = 2,
		/// <summary>enum entry for hrDeviceStatus = 3 value pair </summary>
		Warning = 3,
		/// <summary>enum entry for hrDeviceStatus = 4 value pair </summary>
		Testing = 4,
		/// <summary>enum entry for hrDeviceStatus = 5 value pair </summary>
		Down = 5
	}

	/// <summary>function that points to a specific device type OID under hrDeviceTypes per RFC 2790 </summary>
	/// <param name="type_">device type number under hrDeviceTypes</param>
	/// <returns> OID that points to the device type, as used for the values of the hrDeviceType column</returns>
	public static OID hrDeviceTypes(uint type_) { return new OID([1, 3, 6, 1, 2, 1, 25, 3, 1, type_]); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Other</summary>
	/// <remarks> Indicates any type not defined below </remarks>
	/// <returns> OID that points to the hrDeviceTypes column OID for Other</returns>
	public static OID hrDeviceOther() { return hrDeviceTypes(1); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Unknwon</summary>
	/// <remarks> Indicates the type is unknwon </remarks>
	/// <returns> OID that points to the hrDeviceTypes column OID for Unknwon</returns>
	public static OID hrDeviceUnknown() { return hrDeviceTypes(2); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Processor</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Processor</returns>
	public static OID hrDeviceProcessor() { return hrDeviceTypes(3); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Network</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Network</returns>
	public static OID hrDeviceNetwork() { return hrDeviceTypes(4); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Printer</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Printer</returns>
	public static OID hrDevicePrinter() { return hrDeviceTypes(5); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Disk Storage</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Disk Storage</returns>
	public static OID hrDeviceDiskStorage() { return hrDeviceTypes(6); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Video</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Video</returns>
	public static OID hrDeviceVideo() { return hrDeviceTypes(10); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Audio</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Audio</returns>
	public static OID hrDeviceAudio() { return hrDeviceTypes(11); }

	///<summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Coprocesor</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Coprocesor</returns>
	public static OID hrDeviceCoprocessor() { return hrDeviceTypes(12); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Keyboard</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Keyboard</returns>
	public static OID hrDeviceKeyboard() { return hrDeviceTypes(13); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Modem</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Modem</returns>
	public static OID hrDeviceModem() { return hrDeviceTypes(14); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Parallel Port</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Parallel Port</returns>
	public static OID hrDeviceParallelPort() { return hrDeviceTypes(15); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Pointing Device</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Pointing Device</returns>
	public static OID hrDevicePointing() { return hrDeviceTypes(16); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Serial Port</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Serial Port</returns>
	public static OID hrDeviceSerialPort() { return hrDeviceTypes(17); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Tape</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Tape</returns>
	public static OID hrDeviceTape() { return hrDeviceTypes(18); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Clock</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Clock</returns>
	public static OID hrDeviceClock() { return hrDeviceTypes(19); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Volatile Memory</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Volatile Memory</returns>
	public static OID hrDeviceVolatileMemory() { return hrDeviceTypes(20); }

	/// <summary>/// function that points to the Host-Resources-MIB hrDeviceTypes column OID for Non-Volatile Memory</summary>
	/// <returns> OID that points to the hrDeviceTypes column OID for Non-Volatile Memory</returns>
	public static OID hrDeviceNonVolatileMemory() { return hrDeviceTypes(21); }

	////////////////////////////////////////////////////////////////////////////////////////////
	// hrPrinter Status as defined by RFC 3805
	// Status codes defined in the enumeration on the bottom of the class
	////////////////////////////////////////////////////////////////////////////////////////////
	/// <summary>function that points to the Host-Resources-MIB root level hrPrinterTable</summary>
	/// <returns> OID that points to the hrPrinterTable</returns>
	public static OID hrPrinterTable() { return new OID([1, 3, 6, 1, 2, 1, 25, 3, 5]); }

	/// <summary>function that points to a column and row on the hrPrinterTable</summary>
	/// <param name="col">column on the hrPrinterTable</param>
	/// <param name="row">row on the hrPrinterTable. Defaults to none()</param>
	/// <returns>OID that points to the column or row on the hrPrinterTable</returns>
	public static OID hrPrinterColumn(uint col, uint? row = null)
	{
		// Same pattern as the device table: 1.3.6.1.2.1.25.3.5.1 is the entry, col picks the
		// column, and the optional row is its index.
		if (row == null) return new OID([1, 3, 6, 1, 2, 1, 25, 3, 5, 1, col]);
		else return new OID([1, 3, 6, 1, 2, 1, 25, 3, 5, 1, col, (uint)row]);
	}

	/// <summary>function that returns the hrPrinterStatus OID</summary>
	/// <param name="row">row on the hrPrinterStatus oid. Defaults to none()</param>
	/// <returns>OID that points point at the hrPrinterStatus variable, along with index of row if provided</returns>
	public static OID hrPrinterStatus(uint? row = null) { return hrPrinterColumn(1, row); }

	/// <summary>function that returns the hrPrinterDetectedErrorState OID</summary>
	/// <param name="row">row on the hrPrinterDetectedErrorState oid. Defaults to none()</param>
	/// <returns>OID that points point at the hrPrinterDetectedErrorState variable, along with index of row if provided</returns>
	public static OID hrPrinterDetectedErrorState(uint? row = null) { return hrPrinterColumn(2, row); }

	/// <summary>Enum: printer status states for hrPrinterStatus as per RFC 3805 </summary>
	/// <remarks>
	/// Enum <c>PrinterStatus</c> enumerate for printer status values uses for the 'hrPrinterStatus' variable of the Host-Resources-MIB hrPrinterTable
	/// </remarks>
	public enum PrinterStatus
	{
		/// <summary>Default entry for invalid types </summary>
		Invalid = 0,
		/// <summary>Value pair for hrPrinterStatus = '2' </summary>
		Unknown = 2,
		/// <summary>Value pair for hrPrinterStatus = '3' </summary>
		Idle = 3,
		/// <summary>Value pair for hrPrinterStatus = '4' </summary>
		Printing = 4,
		/// <summary>Value pair for hrPrinterStatus = '5' </summary>
		Warmup = 5
	};
};
