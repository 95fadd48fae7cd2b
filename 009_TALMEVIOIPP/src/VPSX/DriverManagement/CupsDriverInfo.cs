/*
 * Holds a printer's driver and connection settings as a typed attribute set. A static table of
 * prototypes gives each attribute's name and IPP value tag. The constructor registers that table
 * with the PrinterAttributeSet base. Each property then reads or writes one attribute by its key
 * string through the base's GetInt, GetText, GetBool and SetValue. Integer getters pass 0 and
 * boolean getters pass false as the fallback, while text getters pass none. Every key string used
 * in a property must match a name in the table, so a change to one side needs the same change on
 * the other.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.VPSX.Version;
namespace TALMEVIO.IPP.VPSX.DriverManagement
{
	public class CupsDriverInfo : PrinterAttributeSet
	{
		/// <summary>
		/// The explicit size 37 must equal the number of entries below, or the initializer will not
		/// compile, so adding an attribute also means raising this number. The array is static and
		/// readonly, so every instance registers the same prototypes.
		/// </summary>
		private static readonly IAttribute[] _prototypes = new IAttribute[37]
		{
			IntegerAttribute.Prototype("VPSXFixLvl", ValueTag.Integer),
			TextAttribute.Prototype("PrinterURL", ValueTag.TextNoLang),
			TextAttribute.Prototype("PPDFILE", ValueTag.TextNoLang),
			IntegerAttribute.Prototype("PPDFILEHASH", ValueTag.Integer),
			TextAttribute.Prototype("PrinterLongName", ValueTag.TextNoLang),
			TextAttribute.Prototype("PrinterLocation", ValueTag.TextNoLang),
			TextAttribute.Prototype("PrinterTcpFamily", ValueTag.Keyword),
			IntegerAttribute.Prototype("LPDPort", ValueTag.Integer),
			IntegerAttribute.Prototype("IPPSPort", ValueTag.Integer),
			TextAttribute.Prototype("PrinterType", ValueTag.TextNoLang),
			TextAttribute.Prototype("PrinterHost", ValueTag.TextNoLang),
			IntegerAttribute.Prototype("PrinterPort", ValueTag.Integer),
			BooleanAttribute.Prototype("SNMPEnabled"),
			TextAttribute.Prototype("SNMPCommunity", ValueTag.TextNoLang),
			IntegerAttribute.Prototype("SNMPVersion", ValueTag.Integer),
			TextAttribute.Prototype("SNMPReadUser", ValueTag.TextNoLang),
			TextAttribute.Prototype("SNMPAuthProtocol", ValueTag.TextNoLang),
			TextAttribute.Prototype("SNMPAuthType", ValueTag.TextNoLang),
			TextAttribute.Prototype("SNMPAuthPassword", ValueTag.TextNoLang),
			TextAttribute.Prototype("SNMPPrivacyProtocol", ValueTag.TextNoLang),
			TextAttribute.Prototype("SNMPPrivacyType", ValueTag.TextNoLang),
			TextAttribute.Prototype("SNMPPrivacyPassword", ValueTag.TextNoLang),
			TextAttribute.Prototype("SNMPContext", ValueTag.TextNoLang),
			TextAttribute.Prototype("RemoteQueue", ValueTag.TextNoLang),
			IntegerAttribute.Prototype("WinOpts", ValueTag.Integer),
			IntegerAttribute.Prototype("SSLOpts", ValueTag.Integer),
			IntegerAttribute.Prototype("PRTROpts", ValueTag.Integer),
			IntegerAttribute.Prototype("TCPOpts", ValueTag.Integer),
			BooleanAttribute.Prototype("PJLSupported"),
			IntegerAttribute.Prototype("PJLOpts", ValueTag.Integer),
			IntegerAttribute.Prototype("TCPConnTimeout", ValueTag.Integer),
			IntegerAttribute.Prototype("TCPMissRespDetect", ValueTag.Integer),
			IntegerAttribute.Prototype("QTime", ValueTag.Integer),
			IntegerAttribute.Prototype("Retain", ValueTag.Integer),
			TextAttribute.Prototype("VPSSYSID", ValueTag.TextNoLang),
			IntegerAttribute.Prototype("ZplChar", ValueTag.Integer),
			IntegerAttribute.Prototype("NoDriverDefined", ValueTag.Integer)
		};
		/// <summary>
		/// The base constructor runs first, then this call registers the table, so the prototypes
		/// are in place before any property of the new object can be used.
		/// </summary>
		public CupsDriverInfo()
		{
			RegisterPrototypes(_prototypes);
		}
		/// <summary>
		/// Builds a VpsxVersion from the same VPSXFixLvl integer that VpsxFixLevel exposes, with 0
		/// passed as GetInt's fallback, so both always agree on the number.
		/// </summary>
		public VpsxVersion GetVpsxVersion()
		{
			return new VpsxVersion(GetInt("VPSXFixLvl", 0));
		}
		public int VpsxFixLevel
		{
			get
			{
				return GetInt("VPSXFixLvl", 0);
			}
			set
			{
				SetValue("VPSXFixLvl", value);
			}
		}
		public string PrinterURL
		{
			get
			{
				return GetText("PrinterURL");
			}
			set
			{
				SetValue("PrinterURL", value);
			}
		}
		public string PPDFile
		{
			get
			{
				return GetText("PPDFILE");
			}
			set
			{
				SetValue("PPDFILE", value);
			}
		}
		public int PPDFileHash
		{
			get
			{
				return GetInt("PPDFILEHASH", 0);
			}
			set
			{
				SetValue("PPDFILEHASH", value);
			}
		}
		public string PrinterLongName
		{
			get
			{
				return GetText("PrinterLongName");
			}
			set
			{
				SetValue("PrinterLongName", value);
			}
		}
		public string PrinterLocation
		{
			get
			{
				return GetText("PrinterLocation");
			}
			set
			{
				SetValue("PrinterLocation", value);
			}
		}
		/// <summary>
		/// This is the only text attribute in the table declared with ValueTag.Keyword; every other
		/// text attribute uses TextNoLang.
		/// </summary>
		public string PrinterTcpFamily
		{
			get
			{
				return GetText("PrinterTcpFamily");
			}
			set
			{
				SetValue("PrinterTcpFamily", value);
			}
		}
		public int LPDPort
		{
			get
			{
				return GetInt("LPDPort", 0);
			}
			set
			{
				SetValue("LPDPort", value);
			}
		}
		/// <summary>
		/// Stored as an integer attribute, not a boolean. The setter writes 1 or 0, and the getter
		/// is true only for exactly 1. A stored 2 or -1 reads as false, and so does the 0 fallback.
		/// </summary>
		public bool NoDriverDefined
		{
			get
			{
				return GetInt("NoDriverDefined", 0) == 1;
			}
			set
			{
				SetValue("NoDriverDefined", value ? 1 : 0);
			}
		}
		/// <summary>
		/// The property name differs in case from its key, IPPSPort, which is the string that must
		/// match the prototype.
		/// </summary>
		public int IppsPort
		{
			get
			{
				return GetInt("IPPSPort", 0);
			}
			set
			{
				SetValue("IPPSPort", value);
			}
		}
		public string PrinterType
		{
			get
			{
				return GetText("PrinterType");
			}
			set
			{
				SetValue("PrinterType", value);
			}
		}
		public string PrinterHost
		{
			get
			{
				return GetText("PrinterHost");
			}
			set
			{
				SetValue("PrinterHost", value);
			}
		}
		public int PrinterPort
		{
			get
			{
				return GetInt("PrinterPort", 0);
			}
			set
			{
				SetValue("PrinterPort", value);
			}
		}
		/// <summary>
		/// Read with GetBool and a false fallback. SNMPEnabled and PJLSupported are the only two
		/// BooleanAttribute prototypes in the table.
		/// </summary>
		public bool SnmpEnabled
		{
			get
			{
				return GetBool("SNMPEnabled", false);
			}
			set
			{
				SetValue("SNMPEnabled", value);
			}
		}
		public string SnmpCommunity
		{
			get
			{
				return GetText("SNMPCommunity");
			}
			set
			{
				SetValue("SNMPCommunity", value);
			}
		}
		public int SnmpVersion
		{
			get
			{
				return GetInt("SNMPVersion", 0);
			}
			set
			{
				SetValue("SNMPVersion", value);
			}
		}
		public string SnmpReadUser
		{
			get
			{
				return GetText("SNMPReadUser");
			}
			set
			{
				SetValue("SNMPReadUser", value);
			}
		}
		public string SnmpAuthProtocol
		{
			get
			{
				return GetText("SNMPAuthProtocol");
			}
			set
			{
				SetValue("SNMPAuthProtocol", value);
			}
		}
		public string SnmpAuthType
		{
			get
			{
				return GetText("SNMPAuthType");
			}
			set
			{
				SetValue("SNMPAuthType", value);
			}
		}
		/// <summary>
		/// Held as a TextNoLang attribute like the other SNMP fields; neither the getter nor the
		/// setter transforms the value.
		/// </summary>
		public string SnmpAuthPassword
		{
			get
			{
				return GetText("SNMPAuthPassword");
			}
			set
			{
				SetValue("SNMPAuthPassword", value);
			}
		}
		public string SnmpPrivacyProtocol
		{
			get
			{
				return GetText("SNMPPrivacyProtocol");
			}
			set
			{
				SetValue("SNMPPrivacyProtocol", value);
			}
		}
		public string SnmpPrivacyType
		{
			get
			{
				return GetText("SNMPPrivacyType");
			}
			set
			{
				SetValue("SNMPPrivacyType", value);
			}
		}
		public string SnmpPrivacyPassword
		{
			get
			{
				return GetText("SNMPPrivacyPassword");
			}
			set
			{
				SetValue("SNMPPrivacyPassword", value);
			}
		}
		public string SnmpContext
		{
			get
			{
				return GetText("SNMPContext");
			}
			set
			{
				SetValue("SNMPContext", value);
			}
		}
		public string RemoteQueue
		{
			get
			{
				return GetText("RemoteQueue");
			}
			set
			{
				SetValue("RemoteQueue", value);
			}
		}
		/// <summary>
		/// Property names and keys differ here and in the next three properties: WinOpts, SSLOpts,
		/// PRTROpts and TCPOpts. Renaming a property leaves the key unchanged, but changing a key
		/// string also means changing its prototype entry.
		/// </summary>
		public int WindowsPrinterOptions
		{
			get
			{
				return GetInt("WinOpts", 0);
			}
			set
			{
				SetValue("WinOpts", value);
			}
		}
		public int SslOptions
		{
			get
			{
				return GetInt("SSLOpts", 0);
			}
			set
			{
				SetValue("SSLOpts", value);
			}
		}
		public int PrinterOptions
		{
			get
			{
				return GetInt("PRTROpts", 0);
			}
			set
			{
				SetValue("PRTROpts", value);
			}
		}
		public int TcpOptions
		{
			get
			{
				return GetInt("TCPOpts", 0);
			}
			set
			{
				SetValue("TCPOpts", value);
			}
		}
		public bool PjlSupported
		{
			get
			{
				return GetBool("PJLSupported", false);
			}
			set
			{
				SetValue("PJLSupported", value);
			}
		}
		public int PjlOptions
		{
			get
			{
				return GetInt("PJLOpts", 0);
			}
			set
			{
				SetValue("PJLOpts", value);
			}
		}
		public int TcpConnectionTimeout
		{
			get
			{
				return GetInt("TCPConnTimeout", 0);
			}
			set
			{
				SetValue("TCPConnTimeout", value);
			}
		}
		public int TcpMissingResponseDetection
		{
			get
			{
				return GetInt("TCPMissRespDetect", 0);
			}
			set
			{
				SetValue("TCPMissRespDetect", value);
			}
		}
		/// <summary>
		/// Backed by the key QTime; RetainTime below uses Retain.
		/// </summary>
		public int QueueTime
		{
			get
			{
				return GetInt("QTime", 0);
			}
			set
			{
				SetValue("QTime", value);
			}
		}
		public int RetainTime
		{
			get
			{
				return GetInt("Retain", 0);
			}
			set
			{
				SetValue("Retain", value);
			}
		}
		/// <summary>
		/// Kept as an integer under ZplChar, not as a char, so callers convert the value
		/// themselves.
		/// </summary>
		public int ZplCommandChar
		{
			get
			{
				return GetInt("ZplChar", 0);
			}
			set
			{
				SetValue("ZplChar", value);
			}
		}
		/// <summary>
		/// Reads and writes the key VPSSYSID, whose spelling differs from the property name.
		/// </summary>
		public string VpsxID
		{
			get
			{
				return GetText("VPSSYSID");
			}
			set
			{
				SetValue("VPSSYSID", value);
			}
		}
	}
}
