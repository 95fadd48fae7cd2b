using TALMEVIO.SNMP.BER;
namespace TALMEVIO.SNMP.MIB;

/// <summary>Class **MIB_II** Represents the generic MIB-II standard MIB OID's representing the baseline 'system' </summary>
/// <remarks>
/// Class **MIB_II** Represents the generic MIB-II standard MIB OID's.
/// https://mibs.observium.org/mib/SNMPv2-MIB/ 
/// The full MIB for this is the entire dotted string formatted: 1.3.6.1.2.1.1
/// </remarks>

public static class MIB_II
{
	/// <summary>function that points to the ObJect Identifier sysDescr: 1.3.6.1.2.1.1.1 </summary>
	/// <returns> OID that points to the ObJect Identifier </returns>
	public static OID sysDescr() { return new OID([1, 3, 6, 1, 2, 1, 1, 1]); }

	/// <summary>function that points to the ObJect Identifier sysObjectID: 1.3.6.1.2.1.1.2 </summary>
	/// <returns> OID that points to the ObJect Identifier </returns>
	public static OID sysObjectID() { return new OID([1, 3, 6, 1, 2, 1, 1, 2]); }

	/// <summary>function that points to the ObJect Identifier sysUpTime: 1.3.6.1.2.1.1.3 </summary>
	/// <returns> OID that points to the ObJect Identifier </returns>
	public static OID sysUpTime() { return new OID([1, 3, 6, 1, 2, 1, 1, 3]); }

	/// <summary>function that points to the ObJect Identifier sysContact: 1.3.6.1.2.1.1.4 </summary>
	/// <returns> OID that points to the ObJect Identifier </returns>
	public static OID sysContact() { return new OID([1, 3, 6, 1, 2, 1, 1, 4]); }

	/// <summary>function that points to the ObJect Identifier sysName: 1.3.6.1.2.1.1.5 </summary>
	/// <returns> OID that points to the ObJect Identifier </returns>
	public static OID sysName() { return new OID([1, 3, 6, 1, 2, 1, 1, 5]); }

	/// <summary>function that points to the ObJect Identifier sysLocation: 1.3.6.1.2.1.1.6 </summary>
	/// <returns> OID that points to the ObJect Identifier </returns>
	public static OID sysLocation() { return new OID([1, 3, 6, 1, 2, 1, 1, 6]); }

	/// <summary>function that points to the ObJect Identifier sysServices: 1.3.6.1.2.1.1.7 </summary>
	/// <returns> OID that points to the ObJect Identifier </returns>
	public static OID sysServices() { return new OID([1, 3, 6, 1, 2, 1, 1, 7]); }
};
