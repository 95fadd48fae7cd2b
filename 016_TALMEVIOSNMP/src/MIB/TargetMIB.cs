/*
 * Returns a new OID for each of five nodes in one SNMP target subtree, with no state kept between
 * calls.
 */
using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.MIB
{
	public static class TargetMIB
	{
		public static OID snmpTargetSpinLock() { return new OID(new uint[]{1,3,6,1,6,3,12,1,1}); }
		/// <summary>
		/// This returns only the table node. No column or row helpers exist here, so callers must
		/// append those arcs themselves.
		/// </summary>
		public static OID snmpTargetAddrTable() { return new OID( new uint[]{1,3,6,1,6,3,12,1,2 }); }
		public static OID snmpTargetParamsTable() { return new OID(new uint[]{1,3,6,1,6,3,12,1,3}); }
		public static OID snmpUnavailableContexts() { return new OID(new uint[]{1,3,6,1,6,3,12,1,4}); }
		public static OID snmpUnknownContexts() { return new OID(new uint[]{1,3,6,1,6,3,12,1,5}); }
	}
}
