/*
 * Builds OID objects for a printer table and a port table under one enterprise subtree, for an
 * SNMP client to request. Each table has a Table method for its base node and a Column method that
 * appends the entry arc 1, a column number and an optional row index. One wrapper per column fixes
 * the column through a constant declared just above it. No state is kept, and each call allocates
 * a new OID.
 */
using TALMEVIO.SNMP.BER;

namespace TALMEVIO.SNMP.MIB
{
	public class PrinterPortMonitorMIB
	{
		/// <summary>
		/// Returns the printer table node. Every OID that ppmPrinterColumn builds starts with these
		/// twelve arcs.
		/// </summary>
		public static OID ppmPrinterTable()
		{
			return new OID(new uint[] { 1, 3, 6, 1, 4, 1, 2699, 1, 2, 1, 2, 1 });
		}
		/// <summary>
		/// For example, col_ 2 with row_ 1 gives 1.3.6.1.4.1.2699.1.2.1.2.1.1.2.1. A null row_
		/// stops at the column arc, but a row_ of 0 is appended as 0. col_ is not range-checked.
		/// </summary>
		public static OID ppmPrinterColumn(uint col_, uint? row_=null) 
		{
			if (row_ == null)
			{
			  return new OID(new uint[]{1,3,6,1,4,1,2699,1,2,1,2,1,1,col_});
			}
			return new OID(new uint[]{1,3,6,1,4,1,2699,1,2,1,2,1,1,col_,row_.Value});
		}
		/// <summary>
		/// Each constant here is valid only with ppmPrinterColumn. The port table reuses the
		/// numbers 1 to 8 for other columns.
		/// </summary>
		public const uint ppmPrinterIndexCol = 1;
		public static OID ppmPrinterIndex(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterIndexCol, row_);
		}
		public const uint ppmPrinterNameCol = 2;
		public static OID ppmPrinterName(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterNameCol, row_);
		}
		public const uint ppmPrinterIEEE1284DeviceIdCol = 3;
		public static OID ppmPrinterIEEE1284DeviceId(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterIEEE1284DeviceIdCol, row_);
		}
		public const uint ppmPrinterNumberOfPortsCol = 4;
		public static OID ppmPrinterNumberOfPorts(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterNumberOfPortsCol, row_);
		}
		public const uint ppmPrinterPreferredPortIndexCol = 5;
		public static OID ppmPrinterPreferredPortIndex(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterPreferredPortIndexCol, row_);
		}
		public const uint ppmPrinterHrDeviceIndexCol = 6;
		public static OID ppmPrinterHrDeviceIndex(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterHrDeviceIndexCol, row_);
		}
		public const uint ppmPrinterSnmpCommunityNameCol = 7;
		public static OID ppmPrinterSnmpCommunityName(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterSnmpCommunityNameCol, row_);
		}
		public const uint ppmPrinterSnmpQueryEnabledCol = 8;
		public static OID ppmPrinterSnmpQueryEnabled(uint? row_ = null) 
		{
			return ppmPrinterColumn(ppmPrinterSnmpQueryEnabledCol, row_);
		}
		// ppmPortTable { ppmPortEntry (1)
		// ppmPortEntry { ppmPortIndex (1)
		//              , ppmPortEnabled (2)
		//              , ppmPortName (3)
		//              , ppmPortServiceNameOrURI (4)
		//              , ppmPortProtocolType (5)
		//              , ppmPortProtocolTargetPort (6)
		//              , ppmPortProtocolAltSourceEnabled (7)
		//              , ppmPortPrtChannelIndex (8)
		//              , ppmPortLprByteCountEnabled (9) } }
		public static OID ppmPortTable() { return new OID(new uint[] { 1, 3, 6, 1, 4, 1, 2699, 1, 2, 1, 3, 1 }); }
		/// <summary>
		/// Builds the port table arcs, then 1, then col_, and then row_ only when it is not null.
		/// For example, col_ 3 with row_ 2 gives 1.3.6.1.4.1.2699.1.2.1.3.1.1.3.2.
		/// </summary>
		public static OID ppmPortColumn(uint col_, uint? row_ = null)
		{
			if (row_ == null)
			{
				return new OID(new uint[] { 1, 3, 6, 1, 4, 1, 2699, 1, 2, 1, 3, 1, 1, col_ });
			}
			return new OID(new uint[] { 1, 3, 6, 1, 4, 1, 2699, 1, 2, 1, 3, 1, 1, col_, row_.Value });
		}
		/// <summary>
		/// The port column numbers follow the ppmPortEntry listing above, from 1 to 9.
		/// </summary>
		public const uint ppmPortIndexCol = 1;
		public static OID ppmPortIndex(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortIndexCol, row_);
		}
		public const uint ppmPortEnabledCol = 2;
		public static OID ppmPortEnabled(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortEnabledCol, row_);
		}
		public const uint ppmPortNameCol = 3;
		public static OID ppmPortName(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortNameCol, row_);
		}
		public const uint ppmPortServiceNameOrURICol = 4;
		public static OID ppmPortServiceNameOrURI(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortServiceNameOrURICol, row_);
		}
		public const uint ppmPortProtocolTypeCol = 5;
		public static OID ppmPortProtocolType(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortProtocolTypeCol, row_);
		}
		public const uint ppmPortProtocolTargetPortCol = 6;
		public static OID ppmPortProtocolTargetPort(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortProtocolTargetPortCol, row_);
		}
		public const uint ppmPortProtocolAltSourceEnabledCol = 7;
		public static OID ppmPortProtocolAltSourceEnabled(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortProtocolAltSourceEnabledCol, row_);
		}
		/// <summary>
		/// This wrapper returns the OID of the column whose value holds a channel index. That index
		/// is meaningful as the row_ argument of PrinterMIB.prtChannelColumn and its wrappers.
		/// </summary>
		public const uint ppmPortPrtChannelIndexCol =8;
		public static OID ppmPortPrtChannelIndex(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortPrtChannelIndexCol, row_);
		}
		public const uint ppmPortLprByteCountEnabledCol = 9;
		public static OID ppmPortLprByteCountEnabled(uint? row_ = null) 
		{
			return ppmPortColumn(ppmPortLprByteCountEnabledCol, row_);
		}
	}
}
