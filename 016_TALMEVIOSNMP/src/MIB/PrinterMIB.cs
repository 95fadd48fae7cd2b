/*
 * Holds printer-management identifiers for an SNMP client. The enums give names to the integer
 * codes that an agent returns for several printer table columns. The static helpers build OID
 * objects for the input, marker colorant, media path, channel and interpreter tables. Each table
 * has a Table method that returns its base OID, and a Column method that appends the entry arc 1,
 * a column number and an optional row index. One small wrapper per column passes the matching Col
 * constant to that Column method. No state is kept, and every call builds a new OID from a new
 * uint array, so calls can be made in any order.
 */
using TALMEVIO.SNMP.BER;
using System.Diagnostics;

namespace TALMEVIO.SNMP.MIB
{
	public class PrinterMIB
	{
		// prt channel state
		public enum PrinterChannelState
		{
			/// <summary>
			/// Invalid is 0, which is the default value of any enum, so a field that was never
			/// assigned reads as Invalid. No member has the value 2, so casting a received 2 gives
			/// an unnamed value whose ToString is "2".
			/// </summary>
			Invalid = 0,
			Other = 1,
			PrintDataAccepted = 3,
			NoDataAccepted = 4,
		}
		// prt channel type
		public enum PrinterChannelType
		{
			/// <summary>
			/// Members run from 3 to 45 with no gaps, and 0 and 1 are also named. Casting a code
			/// above 45 still succeeds, but it gives a value that Enum.IsDefined rejects.
			/// </summary>
			Invalid = 0,
			Other = 1,
			SerialPort = 3,
			ParallelPort = 4,
			IEEE1284Port = 5,
			SCSIPort = 6,
			AppleTalkPAP = 7,
			LPDServer = 8,
			NetwareRPrinter = 9,
			NetwarePServer = 10,
			Port9100 = 11,
			AppSocket = 12,
			FTP = 13,
			TFTP = 14,
			DLCLLCPort = 15,
			IBM3270 = 16,
			IBM5250 = 17,
			Fax = 18,
			IEEE1394 = 19,
			Transport1 = 20,
			CPAP = 21,
			DCERemoteProcCall = 22,
			ONCRemoteProcCall = 23,
			OLE = 24,
			NamedPipe = 25,
			PCPrint = 26,
			ServerMessageBlock = 27,
			DPMF = 28,
			DLLAPI = 29,
			VxDAPI = 30,
			SystemObjectManager = 31,
			DECLAT = 32,
			NPAP = 33,
			USB = 34,
			IRDA = 35,
			PrintXChange = 36,
			PortTCP = 37,
			BidiPortTCP = 38,
			UNPP = 39,
			AppleTalkADSP = 40,
			PortSPX = 41,
			PortHTTP = 42,
			NDPS = 43,
			IPP = 44,
			SMTP = 45,
		}

		// prt input type
		public enum PrinterInputType
		{
			/// <summary>
			/// Unlike the channel state and channel type enums, this one names 2 as Unknown, so
			/// every code from 0 through 7 has a member.
			/// </summary>
			Invalid = 0,
			Other = 1,
			Unknown = 2,
			SheetFeedAutoRemovableTray = 3,
			SheetFeedAutoNonRemovableTray = 4,
			SheetFeedManual = 5,
			ContinuousRoll = 6,
			ContinuousFanFold = 7,
		}

		// prt input capacity unit
		public enum PrinterInputCapacityUnit
		{
			/// <summary>
			/// Codes 5 to 7 and 9 to 15 have no member. For example, a received 8 casts to Sheets,
			/// but a received 9 gives an unnamed value.
			/// </summary>
			Invalid = 0,
			Other = 1,
			Unknown = 2,
			TenThousandthsOfInches = 3,
			Micrometers = 4,
			Sheets = 8,
			Feet = 16,
			Meters = 17,
			Items = 18,
			Percent = 19
		}

		// prt input security
		public enum PrinterInputSecurity
		{
			/// <summary>
			/// As in the channel state enum, 2 has no member here.
			/// </summary>
			Invalid = 0,
			Other = 1,
			On = 3,
			Off = 4,
			NotPresent = 5
		}

		// prt interpreter lang family
		public enum PrinterInterpreterLangFamily
		{
			/// <summary>
			/// Members run from 0 to 85 with no gaps, so any code in that range casts to a named
			/// family.
			/// </summary>
			Invalid = 0,
			Other = 1,
			Unknown = 2,
			PCL = 3,
			HPGPL = 4,
			PJL = 5,
			PS = 6,
			IPDS = 7,
			PPDS = 8,
			EscapeP = 9,
			Epson = 10,
			DDIF = 11,
			Interpress = 12,
			ISO6429 = 13,
			LineData = 14,
			MODCA = 15,
			REGIS = 16,
			SCS = 17,
			SPDL = 18,
			TEK4014 = 19,
			PDS = 20,
			IGP = 21,
			CodeV = 22,
			DSCDSE = 23,
			WPS = 24,
			LN03 = 25,
			CCITT = 26,
			QUIC = 27,
			CPAP = 28,
			DecPPL = 29,
			SimpleText = 30,
			NPAP = 31,
			DOC = 32,
			imPress = 33,
			Pinwriter = 34,
			NPDL = 35,
			NEC201PL = 36,
			Automatic = 37,
			Pages = 38,
			LIPS = 39,
			TIFF = 40,
			Diagnostic = 41,
			PSPrinter = 42,
			CaPSL = 43,
			EXCL = 44,
			LCDS = 45,
			XES = 46,
			PCLXL = 47,
			ART = 48,
			TIPSI = 49,
			Prescribe = 50,
			LinePrinter = 51,
			IDP = 52,
			XJCL = 53,
			PDF = 54,
			RPDL = 55,
			IntermecIPL = 56,
			UBIFingerprint = 57,
			UBIDirectProtocol = 58,
			Fujitsu = 59,
			CGM = 60,
			JPEG = 61,
			CALS1 = 62,
			CALS2 = 63,
			NIRS = 64,
			C4 = 65,
			XPS = 66,
			OpenXPS = 67,
			JDF = 68,
			JMF = 69,
			PPML = 70,
			XHTMLPrint = 71,
			PDFis = 72,
			PDF13 = 73,
			PDF14 = 74,
			PDF15 = 75,
			PDF16 = 76,
			PDF17 = 77,
			PS2 = 78,
			PS3 = 79,
			PCL3 = 80,
			PCL3GUI = 81,
			PCL5e = 82,
			PCL5c = 83,
			PWGRaster = 84,
			AppleRaster = 85,
		}

		public enum PrinterMarkerColorantRole
		{
			/// <summary>
			/// Only 0, 1, 3 and 4 are named, so a received 2 gives an unnamed value.
			/// </summary>
			Invalid = 0,
			Other = 1,
			Process = 3,
			Spot = 4,
		}

		public enum PrinterMediaPathMaxSpeedUnit
		{
			/// <summary>
			/// This enum has no Other or Unknown member, so codes 1 and 2 cast to unnamed values.
			/// Codes 3, 4, 8, 16 and 17 match the units with the same numbers in
			/// PrinterInputCapacityUnit, taken per hour.
			/// </summary>
			Invalid = 0,
			TenThousandthsOfInchesPerHour = 3,
			MicrometersPerHour = 4,
			CharactersPerHour = 5,
			LinesPerHour = 6,
			ImpressionsPerHour = 7,
			SheetsPerHour = 8,
			DotRowPerHour = 9,
			FeetPerHour = 16,
			MetersPerHour = 17
		}

		public enum PrinterMediaPathType
		{
			/// <summary>
			/// Every code from 0 through 5 has a member.
			/// </summary>
			Invalid = 0,
			Other = 1,
			Unknown = 2,
			LongEdgeBindingDuplex = 3,
			ShortEdgeBindingDuplex = 4,
			Simplex = 5
		}

		public enum PrinterMediaUnit
		{
			/// <summary>
			/// The values 3 and 4 mean the same units as in PrinterInputCapacityUnit, so a code
			/// read from either column names the same unit.
			/// </summary>
			Invalid = 0,
			TenThousandthsOfInches = 3,
			Micrometers = 4
		}
		/// <summary>
		/// Column numbers for an input table entry, numbered 1 to 25 in the order of the entry
		/// listing below. Each one is meaningful only as the col_ argument of prtInputColumn.
		/// </summary>
		public const uint prtInputIndexCol = 1;
		public const uint prtInputTypeCol = 2;
		public const uint prtInputDimUnitCol = 3;
		public const uint prtInputMediaDimFeedDirDeclaredCol = 4;
		public const uint prtInputMediaDimXFeedDirDeclaredCol = 5;
		public const uint prtInputMediaDimFeedDirChosenCol = 6;
		public const uint prtInputMediaDimXFeedDirChosenCol = 7;
		public const uint prtInputCapacityUnitCol = 8;
		public const uint prtInputMaxCapacityCol = 9;
		public const uint prtInputCurrentLevelCol = 10;
		public const uint prtInputStatusCol = 11;
		public const uint prtInputMediaNameCol = 12;
		public const uint prtInputNameCol = 13;
		public const uint prtInputVendorNameCol = 14;
		public const uint prtInputModelCol = 15;
		public const uint prtInputVersionCol = 16;
		public const uint prtInputSerialNumberCol = 17;
		public const uint prtInputDescriptionCol = 18;
		public const uint prtInputSecurityCol = 19;
		public const uint prtInputMediaWeightCol = 20;
		public const uint prtInputMediaTypeCol = 21;
		public const uint prtInputMediaColorCol = 22;
		public const uint prtInputMediaFormPartsCol = 23;
		public const uint prtInputMediaLoadTimeoutCol = 24;
		public const uint prtInputNextIndexCol = 25;
		/// <summary>
		/// Returns the table node. Every OID that prtInputColumn builds starts with these nine
		/// arcs, followed by the entry arc 1.
		/// </summary>
		public static OID prtInputTable()
		{
			return new OID(new uint[] {1,3,6,1,2,1,43,8,2});
		}	

		/// <summary>
		/// Builds the table OID, then the entry arc 1, then col_. If row_ is given, it is appended
		/// as one more arc. For example, col_ 13 with row_ 2 gives 1.3.6.1.2.1.43.8.2.1.13.2, and
		/// col_ 13 with no row gives 1.3.6.1.2.1.43.8.2.1.13. col_ is not checked against 1 to 25,
		/// so any number yields an OID.
		/// </summary>
		public static OID prtInputColumn(uint col_, uint? row_ = null)
		{
			// Only null leaves the row out. A row_ of 0 is appended as the arc 0.
			if (row_ == null)
			{
				return new OID(new uint[]{1,3,6,1,2,1,43,8,2,1,col_});
			}
			return new OID(new uint[]{1,3,6,1,2,1,43,8,2,1,col_,row_.Value});
		}

		// SEQUENCE { prtInputEntry OBJECT-TYPE (1.3.6.1.2.1.43.8.2.1)
		// SYNTAX PrtInputEntry
		// PrtInputEntry { prtInputIndex Integer32(0) (1)
		//               , prtInputType PrtInputTypeTC (2)
		//               , prtInputDimUnit PrtMediaUnitTC (3)
		//               , prtInputMediaDimFeedDirDeclared Integer32(0) (4)
		//               , prtInputMediaDimXFeedDirDeclared Integer32(0) (5)
		//               , prtInputMediaDimFeedDirChosen Integer32(0) (6)
		//               , prtInputMediaDimXFeedDirChosen Integer32(0) (7)
		//               , prtInputCapacityUnit PrtCapacityUnitTC (8)
		//               , prtInputMaxCapacity Integer32 (-2..2147483647) (9)
		//               , prtInputCurrentLevel Integer32 (-3..2147483647) (10)
		//               , prtInputStatus PrtSubUnitStatusTC (11)
		//               , prtInputMediaName SnmpAdminString (SIZE (0..63)) (12)
		//               , prtInputName SnmpAdminString (SIZE (0..63))(13)
		//               , prtInputVendorName SnmpAdminString (SIZE (0..63)) (14)
		//               , prtInputModel SnmpAdminString (SIZE (0..63)) (15)
		//               , prtInputVersion SnmpAdminString (SIZE (0..63)) (16)
		//               , prtInputSerialNumber SnmpAdminString (SIZE (0..32)) (17)
		//               , prtInputDescription SnmpAdminString (SIZE (0..255)) (18)
		//               , prtInputSecurity PrtInputSecurityTC (19)
		//               , prtInputMediaWeight Integer32 (-2..2147483647) (20)
		//               , prtInputMediaType OCTET STRING (SIZE (0..63)) (21)
		//               , prtInputMediaColor OCTET STRING (SIZE (0..63)) (22)
		//               , prtInputMediaFormParts Integer32(0) (23)
		//               , prtInputMediaLoadTimeout Integer32(0) (24)
		//               , prtInputNextIndex PrtGeneralCurrentOrNextIndex (25)
		// }


		public static OID prtInputIndex(uint? row_ = null)	{ return prtInputColumn(prtInputIndexCol				, row_);	}
		/// <summary>
		/// Like prtInputIndex above, each wrapper only fixes the column. A null row_ gives the
		/// column node, and any other row_ gives that row's instance.
		/// </summary>
		public static OID prtInputType(uint? row_ = null)	{ return prtInputColumn(prtInputTypeCol					, row_);	}
		public static OID prtInputDimUnit(uint? row_ = null){ return prtInputColumn(prtInputDimUnitCol				, row_);	}
		public static OID prtInputMediaDimFeedDirDeclared(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaDimFeedDirDeclaredCol, row_);
		}
		public static OID prtInputMediaDimXFeedDirDeclared(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaDimXFeedDirDeclaredCol, row_);
		}
		public static OID prtInputMediaDimFeedDirChosen(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaDimFeedDirChosenCol	, row_);
		}
		public static OID prtInputMediaDimXFeedDirChosen(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaDimXFeedDirChosenCol	, row_);
		}
		public static OID prtInputCapacityUnit(uint? row_ = null)
		{
			return prtInputColumn(prtInputCapacityUnitCol			, row_);
		}
		public static OID prtInputMaxCapacity(uint? row_ = null)
		{
			return prtInputColumn(prtInputMaxCapacityCol			, row_);
		}
		public static OID prtInputCurrentLevel(uint? row_ = null)
		{
			return prtInputColumn(prtInputCurrentLevelCol			, row_);
		}
		public static OID prtInputStatus(uint? row_ = null)
		{
			return prtInputColumn(prtInputStatusCol				, row_);
		}
		public static OID prtInputMediaName(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaNameCol				, row_);
		}
		public static OID prtInputName(uint? row_ = null)
		{
			return prtInputColumn(prtInputNameCol					, row_);
		}
		public static OID prtInputVendorName(uint? row_ = null)
		{
			return prtInputColumn(prtInputVendorNameCol			, row_);
		}
		public static OID prtInputModel(uint? row_ = null)
		{
			return prtInputColumn(prtInputModelCol					, row_);
		}
		public static OID prtInputVersion(uint? row_ = null)
		{
			return prtInputColumn(prtInputVersionCol				, row_);
		}
		public static OID prtInputSerialNumber(uint? row_ = null)
		{
			return prtInputColumn(prtInputSerialNumberCol			, row_);
		}
		public static OID prtInputDescription(uint? row_ = null)
		{
			return prtInputColumn(prtInputDescriptionCol			, row_);
		}
		public static OID prtInputSecurity(uint? row_ = null)
		{
			return prtInputColumn(prtInputSecurityCol				, row_);
		}
		public static OID prtInputMediaWeight(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaWeightCol			, row_);
		}
		public static OID prtInputMediaType(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaTypeCol				, row_);
		}
		public static OID prtInputMediaColor(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaColorCol			, row_);
		}
		public static OID prtInputMediaFormParts(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaFormPartsCol			, row_);
		}
		public static OID prtInputMediaLoadTimeout(uint? row_ = null)
		{
			return prtInputColumn(prtInputMediaLoadTimeoutCol		, row_);
		}
		public static OID prtInputNextIndex(uint? row_ = null)
		{
			return prtInputColumn(prtInputNextIndexCol				, row_);
		}
		/// <summary>
		/// The five column numbers for a marker colorant entry. They are used only with
		/// prtMarkerColorantColumn.
		/// </summary>
		public const uint prtMarkerColorantIndexCol = 1;
		public const uint prtMarkerColorantMarkerIndexCol = 2;
		public const uint prtMarkerColorantRoleCol = 3;
		public const uint prtMarkerColorantValueCol = 4;
		public const uint prtMarkerColorantTonalityCol = 5;
		/// <summary>
		/// Media path column numbers restart at 1. Because numbers repeat across tables, passing
		/// one table's constant to another table's Column method still gives a well-formed OID, but
		/// for a different column.
		/// </summary>
		public const uint prtMediaPathIndexCol = 1;
		public const uint prtMediaPathMaxSpeedPrintUnitCol = 2;
		public const uint prtMediaPathMediaSizeUnitCol = 3;
		public const uint prtMediaPathMaxSpeedCol = 4;
		public const uint prtMediaPathMaxMediaFeedDirCol = 5;
		public const uint prtMediaPathMaxMediaXFeedDirCol = 6;
		public const uint prtMediaPathMinMediaFeedDirCol = 7;
		public const uint prtMediaPathMinMediaXFeedDirCol = 8;
		public const uint prtMediaPathTypeCol = 9;
		public const uint prtMediaPathDescriptionCol = 10;
		public const uint prtMediaPathStatusCol = 11;
		/// <summary>
		/// The nine channel column numbers. They are used only with prtChannelColumn.
		/// </summary>
		public const uint prtChannelIndexCol = 1;
		public const uint prtChannelTypeCol = 2;
		public const uint prtChannelProtocolVersionCol = 3;
		public const uint prtChannelCurrentJobCntrlLangIndexCol = 4;
		public const uint prtChannelDefaultPageDescLangIndexCol = 5;
		public const uint prtChannelStateCol = 6;
		public const uint prtChannelIfIndexCol = 7;
		public const uint prtChannelStatusCol = 8;
		public const uint prtChannelInformationCol = 9;
		/// <summary>
		/// The twelve interpreter column numbers. They match the PrtInterpreterEntry listing
		/// further down.
		/// </summary>
		public const uint prtInterpreterIndexCol = 1;
		public const uint prtInterpreterLangFamilyCol = 2;
		public const uint prtInterpreterLangLevelCol = 3;
		public const uint prtInterpreterLangVersionCol = 4;
		public const uint prtInterpreterDescriptionCol = 5;
		public const uint prtInterpreterVersionCol = 6;
		public const uint prtInterpreterDefaultOrientationCol = 7;
		public const uint prtInterpreterFeedAddressabilityCol = 8;
		public const uint prtInterpreterXFeedAddressabilityCol = 9;
		public const uint prtInterpreterDefaultCharSetInCol = 10;
		public const uint prtInterpreterDefaultCharSetOutCol = 11;
		public const uint prtInterpreterTwoWayCol = 12;

		/// <summary>
		/// Returns the base node of the marker colorant table. prtMarkerColorantColumn extends it
		/// with the entry arc 1.
		/// </summary>
		public static OID prtMarkerColorantTable()
		{
			return new OID( new uint[]{1,3,6,1,2,1,43,12,1});
		}
		/// <summary>
		/// Follows the same layout as prtInputColumn. For example, col_ 3 with row_ 1 gives
		/// 1.3.6.1.2.1.43.12.1.1.3.1, and a null row_ drops the final arc.
		/// </summary>
		public static OID prtMarkerColorantColumn(uint col_, uint? row_ = null)
		{
			if (row_ == null)
			{
				return new OID(new uint[]{1,3,6,1,2,1,43,12,1,1,col_});
			}
			return new OID(new uint[]{1,3,6,1,2,1,43,12,1,1,col_,row_.Value});
		}
		/// <summary>
		/// As with the other tables, each colorant wrapper only passes its own Col constant and
		/// forwards row_ unchanged.
		/// </summary>
		public static OID prtMarkerColorantIndex(uint? row_ = null)
		{
			return prtMarkerColorantColumn(prtMarkerColorantIndexCol			, row_);
		}
		public static OID prtMarkerColorantMarkerIndex(uint? row_ = null)
		{
			return prtMarkerColorantColumn(prtMarkerColorantMarkerIndexCol	, row_);
		}	
		public static OID prtMarkerColorantRole(uint? row_ = null)
		{
			return prtMarkerColorantColumn(prtMarkerColorantRoleCol					, row_);
		}	
		public static OID prtMarkerColorantValue(uint? row_ = null)
		{
			return prtMarkerColorantColumn(prtMarkerColorantValueCol					, row_);
		}	
		public static OID prtMarkerColorantTonality(uint? row_ = null)
		{
			return prtMarkerColorantColumn(prtMarkerColorantTonalityCol				, row_);
		}	
		/// <summary>
		/// Returns the base node of the media path table. prtMediaPathColumn builds on these nine
		/// arcs.
		/// </summary>
		public static OID prtMediaPathTable()
		{
			return new OID(new uint[]{1,3,6,1,2,1,43,13,4});
		}
		/// <summary>
		/// For example, col_ 9 (prtMediaPathTypeCol) with row_ 1 gives 1.3.6.1.2.1.43.13.4.1.9.1.
		/// The value read there can be cast to PrinterMediaPathType.
		/// </summary>
		public static OID prtMediaPathColumn(uint col_, uint? row_ = null)
		{
			if (row_ == null)
			{
				return new OID(new uint[]{1,3,6,1,2,1,43,13,4,1,col_});
			}
			return new OID(new uint[]{1,3,6,1,2,1,43,13,4,1,col_,row_.Value});
		}
		public static OID prtMediaPathIndex(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathIndexCol					, row_);
		}	
		public static OID prtMediaPathMaxSpeedPrintUnit(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathMaxSpeedPrintUnitCol		, row_);
		}
		public static OID prtMediaPathMediaSizeUnit(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathMediaSizeUnitCol			, row_);
		}
		public static OID prtMediaPathMaxSpeed(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathMaxSpeedCol				, row_);
		}
		public static OID prtMediaPathMaxMediaFeedDir(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathMaxMediaFeedDirCol		, row_);
		}
		public static OID prtMediaPathMaxMediaXFeedDir(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathMaxMediaXFeedDirCol		, row_);
		}
		public static OID prtMediaPathMinMediaFeedDir(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathMinMediaFeedDirCol		, row_);	
		}
		public static OID prtMediaPathMinMediaXFeedDir(uint? row_ = null)
		{
			return prtMediaPathColumn(prtMediaPathMinMediaXFeedDirCol		, row_);
		}
		public static OID prtMediaPathType(uint? row_ = null)
		{
			 return prtMediaPathColumn(prtMediaPathTypeCol					, row_);
		}	
		public static OID prtMediaPathDescription(uint? row_ = null)
		{
			 return prtMediaPathColumn(prtMediaPathDescriptionCol			, row_);
		}	
		public static OID prtMediaPathStatus(uint? row_ = null)
		{
			 return prtMediaPathColumn(prtMediaPathStatusCol				, row_);
		}	
		/// <summary>
		/// Returns the base node of the channel table. prtChannelColumn uses the same arcs before
		/// adding the entry arc 1.
		/// </summary>
		public static OID prtChannelTable()
		{
			return new OID(new uint[]{1,3,6,1,2,1,43,14,1});
		}	

		/// <summary>
		/// For example, col_ 2 (prtChannelTypeCol) with row_ 3 gives 1.3.6.1.2.1.43.14.1.1.2.3. The
		/// value read there can be cast to PrinterChannelType.
		/// </summary>
		public static OID prtChannelColumn(uint col_, uint? row_ = null)
		{
			if (row_ == null)
			{
				return new OID(new uint[]{1,3,6,1,2,1,43,14,1,1,col_});
			}
			return new OID(new uint[]{1,3,6,1,2,1,43,14,1,1,col_,row_.Value});
		}	

		public static OID prtChannelIndex(uint? row_ = null)
		{
			return prtChannelColumn(prtChannelIndexCol,row_);
		}	
		public static OID prtChannelType(uint? row_ = null)
		{
			return prtChannelColumn(prtChannelTypeCol,row_);
		}	
		public static OID prtChannelProtocolVersion(uint? row_ = null)
		{
			return prtChannelColumn(prtChannelProtocolVersionCol,row_);
		}
		public static OID prtChannelCurrentJobCntrlLangIndex(uint? row_ = null)
		{
			return prtChannelColumn(prtChannelCurrentJobCntrlLangIndexCol,row_);
		}
		public static OID prtChannelDefaultPageDescLangIndex(uint? row_ = null)
		{
			return prtChannelColumn(prtChannelDefaultPageDescLangIndexCol,row_);
		}
		/// <summary>
		/// The value read at this column can be cast to PrinterChannelState.
		/// </summary>
		public static OID prtChannelState(uint? row_ = null)
		{	
			return prtChannelColumn(prtChannelStateCol,row_);
		}
		public static OID prtChannelIfIndex(uint? row_ = null)
		{	
			return prtChannelColumn(prtChannelIfIndexCol,row_);
		}
		public static OID prtChannelStatus(uint? row_ = null)
		{
			return prtChannelColumn(prtChannelStatusCol,row_);
		}	
		public static OID prtChannelInformation(uint? row_ = null)
		{
			return prtChannelColumn(prtChannelInformationCol,row_);
		}
		/// <summary>
		/// Returns the base node of the interpreter table. prtInterpreterColumn extends it.
		/// </summary>
		public static OID prtInterpreterTable()
		{
			return new OID(new uint[]
				{1,3,6,1,2,1,43,15,1});
		}	

		/// <summary>
		/// For example, col_ 2 (prtInterpreterLangFamilyCol) with row_ 1 gives
		/// 1.3.6.1.2.1.43.15.1.1.2.1. The value read there can be cast to
		/// PrinterInterpreterLangFamily.
		/// </summary>
		public static OID prtInterpreterColumn(uint col_, uint? row_ = null)
		{
			if (row_ == null)
			{
				return new OID(new uint[]{1,3,6,1,2,1,43,15,1,1,col_});
			}
			return new OID(new uint[]{1,3,6,1,2,1,43,15,1,1,col_,row_.Value});
		}	

		// PrtInterpreterEntry = {
		//     prtInterpreterIndex(1),
		//     prtInterpreterLangFamily(2),
		//     prtInterpreterLangLevel(3),
		//     prtInterpreterLangVersion(4),
		//     prtInterpreterDescription(5),
		//     prtInterpreterVersion(6),
		//     prtInterpreterDefaultOrientation(7),
		//     prtInterpreterFeedAddressability(8),
		//     prtInterpreterXFeedAddressability(9),
		//     prtInterpreterDefaultCharSetIn(10),
		//     prtInterpreterDefaultCharSetOut(11),
		//     prtInterpreterTwoWay(12)
		// }
		public static OID prtInterpreterIndex(uint? row_ = null)
		{
			 // Each interpreter wrapper forwards row_ unchanged, so a null row_ gives the column
			 // node for a walk over all rows.
			 return prtInterpreterColumn(prtInterpreterIndexCol			, row_);
		}
		public static OID prtInterpreterLangFamily(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterLangFamilyCol		, row_);
		}
		public static OID prtInterpreterLangLevel(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterLangLevelCol			, row_);
		}
		public static OID prtInterpreterLangVersion(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterLangVersionCol		, row_);
		}
		public static OID prtInterpreterDescription(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterDescriptionCol		, row_);
		}
		public static OID prtInterpreterVersion(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterVersionCol			, row_);
		}
		public static OID prtInterpreterDefaultOrientation(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterDefaultOrientationCol, row_);
		}
		public static OID prtInterpreterFeedAddressability(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterFeedAddressabilityCol, row_);
		}
		public static OID prtInterpreterXFeedAddressability(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterXFeedAddressabilityCol, row_);
		}
		public static OID prtInterpreterDefaultCharSetIn(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterDefaultCharSetInCol, row_);
		}
		public static OID prtInterpreterDefaultCharSetOut(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterDefaultCharSetOutCol, row_);
		}
		public static OID prtInterpreterTwoWay(uint? row_ = null)
		{
			 return prtInterpreterColumn(prtInterpreterTwoWayCol			, row_);
		}
	}
}
