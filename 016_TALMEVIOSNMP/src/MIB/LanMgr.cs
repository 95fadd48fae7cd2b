using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.MIB;
/// <summary>Static class to represent the LAN Manager MIB vendor extensions for SMB</summary>
/// <remarks>
/// Static class <c>LanMgr</c> of OID paths representing the LAN Manager MIB under 'enterprise.77'
/// </remarks>
public static class LanMgr
{
	/// <summary>function that points to the directory root MIB: 1.3.6.1.4.1.77 </summary>
	/// <returns> OID to 'enterprise.77' per https://www.circitor.fr/Mibs/Html/L/LAN-MGR-MIB.php </returns>
	public static OID lanmanager() { return new OID([1, 3, 6, 1, 4, 1, 77]); }

	/// <summary>/// function that points to the directory root MIB: 1.3.6.1.4.1.77.1 </summary>
	/// <returns> OID to 'enterprise.77.1' </returns>
	public static OID lanmgr_2() { return new OID([1, 3, 6, 1, 4, 1, 77, 1]); }

	////////////////////////////////////////////////////////////
	/// <summary>function that points to the common information group SMV-MIB MIB: 1.3.6.1.4.1.77.1.1 </summary>
	/// <returns> OID to 'enterprise.77.1.1' common information group per https://www.circitor.fr/Mibs/Mib/L/LAN-MGR-MIB.mib </returns>
	public static OID common() { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1]); }

	/// <summary>function that points to the server group SMV-MIB MIB: 1.3.6.1.4.1.77.1.2 </summary>
	/// <returns> OID to 'enterprise.77.1.2' server group per https://www.circitor.fr/Mibs/Mib/L/LAN-MGR-MIB.mib </returns>
	public static OID server() { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 2]); }

	/// <summary>function that points to the WorkStation group SMV-MIB MIB: 1.3.6.1.4.1.77.1.3 </summary>
	/// <returns> OID to 'enterprise.77.1.3' workstation group per https://www.circitor.fr/Mibs/Mib/L/LAN-MGR-MIB.mib </returns>
	public static OID workstation() { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 3]); }

	/// <summary>function that points to the domain group SMV-MIB MIB: 1.3.6.1.4.1.77.1.4 </summary>
	/// <returns> OID to 'enterprise.77.1.4' domain group per https://www.circitor.fr/Mibs/Mib/L/LAN-MGR-MIB.mib </returns>
	public static OID domain() { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 4]); }

	/// <summary>function that points to the comVersionMaj object where it contains the major SMB OS version for debugging </summary>
	/// <param name="idx">index to be returned if wanted. Defaults to o</param>
	/// <returns> OID to 'enterprise.77.1.1.1.x' where x is the optional index </returns>
	public static OID comVersionMaj(uint idx = 0) { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1, 1, idx]); }

	/// <summary>function that points to the comVersionMin object where it contains the minor SMB OS version for debugging </summary>
	/// <param name="idx">index to be returned if wanted. Defaults to o</param>
	/// <returns> OID to 'enterprise.77.1.1.2.x' where x is the optional index </returns>
	public static OID comVersionMin(uint idx = 0) { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1, 2, idx]); }

	/// <summary>function that points to the comType object where it contains the BITS for the server functionality types</summary>
	/// <param name="idx">index to be returned if wanted. Defaults to o</param>
	/// <returns> OID to 'enterprise.77.1.1.3.x' where x is the optional index </returns>
	public static OID comType(uint idx = 0) { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1, 3, idx]); }

	/// <summary>function that points to the comStatStart object where it contains the Start time (as stored in the NCB) of the statstics. </summary>
	/// <param name="idx">index to be returned if wanted. Defaults to o</param>
	/// <returns> OID to 'enterprise.77.1.1.4.x' where x is the optional index </returns>
	public static OID comStatStart(uint idx = 0) { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1, 4, idx]); }

	/// <summary>function that points to the comStatNumNetIOs object where it contains the Number of Network I/O's done on the server. </summary>
	/// <param name="idx">index to be returned if wanted. Defaults to o</param>
	/// <returns> OID to 'enterprise.77.1.1.5.x' where x is the optional index </returns>
	public static OID comStatNumNetIOs(uint idx = 0) { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1, 5, idx]); }

	/// <summary>function that points to the comStatFiNetIOs object where it contains the Number of communiccation failures which occur when reading from the network device on the server. </summary>
	/// <param name="idx">index to be returned if wanted. Defaults to o</param>
	/// <returns> OID to 'enterprise.77.1.1.6.x' where x is the optional index </returns>
	public static OID comStatFiNetIOs(uint idx = 0) { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1, 6, idx]); }

	/// <summary>function that points to the comStatFcNetIOs object where it contains the Number of failed connections with the server. </summary>
	/// <param name="idx">index to be returned if wanted. Defaults to o</param>
	/// <returns> OID to 'enterprise.77.1.1.7.x' where x is the optional index </returns>
	public static OID comStatFcNetIOs(uint idx = 0) { return new OID([1, 3, 6, 1, 4, 1, 77, 1, 1, 7, idx]); }
};
