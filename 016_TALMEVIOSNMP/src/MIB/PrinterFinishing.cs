using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.MIB;
/// <summary>Static class to represent RFC 3806 Printer Finishing MIB</summary>
/// <remarks>
/// Static class <c>PrinterFinishing</c> of OID paths representing the Printer Finishing MIB from RFC 3806 from the larger Printer MIB RFC 3805.
/// .iso.org.dod.internet.mgmt.mib-2.printmib.prtMIBObjects = '1.3.6.1.2.1.43.30
/// (iso = 1, org = 3, dod = 6, internet = 1, mgmt = 2, mib-2 = 1, printmib = 43, prtMIBObjects = 30)'
/// .iso.org.dod.internet.mgmt.mib-2.printmib.prtMIBObjects.finDeviceTable.finDevice
/// It contains table of printer finisher objects and their values.
/// </remarks>
public static class PrinterFinishing
{
	/// <summary>Static class constant: Column index for the Index on the finDeviceTable</summary>
	public static uint finDeviceIndexCol = 1;
	/// <summary>Static class constant: Column index for the Type on the finDeviceTable</summary>
	public static uint finDeviceTypeCol = 2;
	/// <summary>Static class constant: Column index for the PresentOnOff on the finDeviceTable</summary>
	public static uint finDevicePresentOnOffCol = 3;
	/// <summary>Static class constant: Column index for the CapacityUnit on the finDeviceTable</summary>
	public static uint finDeviceCapacityUnitCol = 4;
	/// <summary>Static class constant: Column index for the MaxCapacity on the finDeviceTable</summary>
	public static uint finDeviceMaxCapacityCol = 5;
	/// <summary>Static class constant: Column index for the CurrentCapacity on the finDeviceTable</summary>
	public static uint finDeviceCurrentCapacityCol = 6;
	/// <summary>Static class constant: Column index for the AssociatedMediaPaths on the finDeviceTable</summary>
	public static uint finDeviceAssociatedMediaPathsCol = 7;
	/// <summary>Static class constant: Column index for the AssociatedOutputs on the finDeviceTable</summary>
	public static uint finDeviceAssociatedOutputsCol = 8;
	/// <summary>Static class constant: Column index for the Status on the finDeviceTable</summary>
	public static uint finDeviceStatusCol = 9;
	/// <summary>Static class constant: Column index for the Description on the finDeviceTable</summary>
	public static uint finDeviceDescriptionCol = 10;

	/// <summary>Enum: finisher device types for finDeviceType column as per RFC 3806 Page 15 </summary>
	/// <remarks>
	/// Enum <c>FinisherDeviceType</c> enumerates the various printer finishing device types uses for the 'Type' column of the finDeviceTable (RFC3805)
	/// </remarks>
	public enum FinisherDeviceType
	{
		/// <summary>Default constant: Invalid for undefined entry (defaults to 0) </summary>
		Invalid = 0,
		/// <summary>Defaults to 1 in the lookup table</summary>
		Other = 1,
		/// <summary>defaults to 2 in the lookup table</summary>
		Unknown = 2,
		/// <summary>Defaults to 3 in the lookup table</summary>
		Stitcher = 3,
		/// <summary>Defaults to 4 in the lookup table</summary>
		Folder = 4,
		/// <summary>Defaults to 5 in the lookup table</summary>
		Binder = 5,
		/// <summary>Defaults to 6 in the lookup table</summary>
		Trimmer = 6,
		/// <summary>Defaults to 7 in the lookup table</summary>
		DieCutter = 7,
		/// <summary>Defaults to 8 in the lookup table</summary>
		Puncher = 8,
		/// <summary>Defaults to 9 in the lookup table</summary>
		Perforater = 9,
		/// <summary>Defaults to 10 in the lookup table</summary>
		Splitter = 10,
		/// <summary>Defaults to 11 in the lookup table</summary>
		SeparationCutter = 11,
		/// <summary>Defaults to 12 in the lookup table</summary>
		Imprinter = 12,
		/// <summary>Defaults to 13 in the lookup table</summary>
		Wrapper = 13,
		/// <summary>Defaults to 14 in the lookup table</summary>
		Bander = 14,
		/// <summary>Defaults to 15 in the lookup table</summary>
		MakeEnvelope = 15,
		/// <summary>Defaults to 16 in the lookup table</summary>
		Stacker = 16,
		/// <summary>Defaults to 17 in the lookup table</summary>
		SheetRotator = 17,
		/// <summary>Defaults to 18 in the lookup table</summary>
		Inserter = 18
	}

	/// <summary>Enum: finisher device types for finDevicePresentOnOffCol as per RFC 3806 Page 16 </summary>
	/// <remarks>
	/// Enum <c>FinisherDevicePresentOnOff</c> enumerates the various printer finishing device types uses for the 'PresentOnOff' column of the finDeviceTable (RFC3805)
	/// </remarks>
	public enum FinisherDevicePresentOnOff
	{
		/// <summary>Default constant: Invalid for undefined entry (defaults to 0) </summary>
		Invalid = 0,
		/// <summary>Defaults to 1 in the lookup table</summary>
		Other = 1,
		/// <summary>Defaults to 3 in the lookup table</summary>
		On = 3,
		/// <summary>Defaults to 4 in the lookup table</summary>
		Off = 4,
		/// <summary>Defaults to 5 in the lookup table</summary>
		NotPresent = 5
	}

	/// <summary>Enum: finisher device capacity units for finDeviceCapacityUnitCol as per RFC 3806 Page 16-17 </summary>
	/// <remarks>
	/// Enum <c>FinisherDeviceCapacityUnit</c> enumerates the various printer finishing device capacity unit uses for the 'CapacityUnit' column of the finDeviceTable (RFC3805)
	/// </remarks>
	public enum FinisherDeviceCapacityUnit
	{
		/// <summary>Default constant: Invalid for undefined entry (defaults to 0) </summary>
		Invalid = 0,
		/// <summary>Defaults to 1 in the lookup table</summary>
		Other = 1,
		/// <summary>Defaults to 2 in the lookup table</summary>
		Unknown = 2,
		/// <summary>Defaults to 3 in the lookup table</summary>
		TenThousandthsOfInches = 3,
		/// <summary>Defaults to 4 in the lookup table</summary>
		Micrometers = 4,
		/// <summary>Defaults to 8 in the lookup table</summary>
		Sheets = 8,
		/// <summary>Defaults to 16 in the lookup table</summary>
		Feet = 16,
		/// <summary>Defaults to 17 in the lookup table</summary>
		Meters = 17,
		/// <summary>Defaults to 18 in the lookup table</summary>
		Items = 18,
		/// <summary>Defaults to 19 in the lookup table</summary>
		Percent = 19
	}

	/// <summary>function that points to the Printer-Finisher-MIB finDeviceTable</summary>
	/// <returns> OID for the 'finDeviceTable' on the printer finishing device MIB to be used in get and getNext objects. Starting at 1.3.6.1.2.1.43.30.1</returns>
	public static OID finDeviceTable() { return new OID([1, 3, 6, 1, 2, 1, 43, 30, 1]); }

	/// <summary>function that points to the finDeviceTable MIB Column and optionally a specific Row</summary>
	/// <param name="col_">finDeviceTable Column MIB value</param>
	/// <param name="row_">specific table row MIB value. Defaults to none which points to the root of the table</param>
	/// <returns> OID that points to the finDeviceTable column with optional row</returns>
	public static OID finDeviceColumn(uint col_, uint? row_ = null)
	{
		// Unlike hrDeviceColumn, there is no entry sub-identifier of 1 between the table and the
		// column here, so column 2 row 4 gives 1.3.6.1.2.1.43.30.1.2.4.
		if (row_ == null) return new OID([1, 3, 6, 1, 2, 1, 43, 30, 1, col_]);
		// The row is appended only when given, so an OID without a row suits a get-next walk of
		// the column.
		return new OID([1, 3, 6, 1, 2, 1, 43, 30, 1, col_, (uint)row_]);
	}

	/// <summary>function that points to the finDeviceTable Index column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable</param>
	/// <returns> OID that points to the finDeviceTable Index column</returns>
	public static OID finDeviceIndex(uint? row_ = null) { return finDeviceColumn(finDeviceIndexCol, row_); }

	/// <summary>/// function that points to the finDeviceTable Type column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable Type column</returns>
	public static OID finDeviceType(uint? row_ = null) { return finDeviceColumn(finDeviceTypeCol, row_); }

	/// <summary>//// function that points to the finDeviceTable PresentOnOff column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable PresentOnOff column</returns>
	public static OID finDevicePresentOnOff(uint? row_ = null) { return finDeviceColumn(finDevicePresentOnOffCol, row_); }

	/// <summary>function that points to the finDeviceTable CapacityUnit column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable CapacityUnit column</returns>
	public static OID finDeviceCapacityUnit(uint? row_ = null) { return finDeviceColumn(finDeviceCapacityUnitCol, row_); }

	/// <summary>/// function that points to the finDeviceTable MaxCapacity column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable MaxCapacity column</returns>
	public static OID finDeviceMaxCapacity(uint? row_ = null) { return finDeviceColumn(finDeviceMaxCapacityCol, row_); }

	/// <summary>function that points to the finDeviceTable CurrentCapacity column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable CurrentCapacity column</returns>
	public static OID finDeviceCurrentCapacity(uint? row_ = null) { return finDeviceColumn(finDeviceCurrentCapacityCol, row_); }

	/// <summary>function that points to the finDeviceTable AssociatedMediaPaths column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable AssociatedMediaPaths column</returns>
	public static OID finDeviceAssociatedMediaPaths(uint? row_ = null) { return finDeviceColumn(finDeviceAssociatedMediaPathsCol, row_); }

	/// <summary>function that points to the finDeviceTable AssociatedOutputs column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable AssociatedOutputs column</returns>
	public static OID finDeviceAssociatedOutputs(uint? row_ = null) { return finDeviceColumn(finDeviceAssociatedOutputsCol, row_); }

	/// <summary>function that points to the finDeviceTable Status column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable Status column</returns>
	public static OID finDeviceStatus(uint? row_ = null) { return finDeviceColumn(finDeviceStatusCol, row_); }

	/// <summary>function that points to the finDeviceTable Description column and optionally a specific Row</summary>
	/// <param name="row_">optional row that points to a sepecific instance on the finDeviceTable </param>
	/// <returns> OID that points to the finDeviceTable Description column</returns>
	public static OID finDeviceDescription(uint? row_ = null) { return finDeviceColumn(finDeviceDescriptionCol, row_); }
};
