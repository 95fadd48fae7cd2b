using System;
using System.Collections.Generic;
using System.Net;

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Contains a network printer in a format that can be easily written into a CSV file.
	/// </summary>
	public class FormattedNetworkPrinter
	{
		/// <summary>
		/// The wrapped printer; every property reads it live, so later changes to it show up in the
		/// next row produced.
		/// </summary>
		private readonly NetworkPrinter _np;

		/// <summary>
		/// Gets the IP address for the printer.
		/// </summary>
		public string IPAddress => _np.IPAddress.ToString();

		/// <summary>
		/// Gets the description of the printer.
		/// </summary>
		public string Description => _np.MakeAndModel;

		/// <summary>
		/// Gets an indication of whether PCL printing is supported.
		/// </summary>
		public string PCL => GetString(_np.IsPclSupported);

		/// <summary>
		/// Gets an indication of whether PCL 6 printing is supported.
		/// </summary>
		public string PCL6 => GetString(_np.IsPcl6Supported);

		/// <summary>
		/// Gets an indication of whether PostScript printing is supported.
		/// </summary>
		public string PS => GetString(_np.IsPostScriptSupported);

		/// <summary>
		/// Gets an indication of whether PJL commands are supported.
		/// </summary>
		public string PJL => GetString(_np.IsPjlSupported);

		/// <summary>
		/// Gets an indication of whether PDF printing is supported.
		/// </summary>
		public string PDF => GetString(_np.IsPdfSupported);

		/// <summary>
		/// Gets an indication of whether XPS printing is supported.
		/// </summary>
		public string XPS => GetString(_np.IsXpsSupported);

		/// <summary>
		/// Gets an indication of whether LPD/LPR is supported.
		/// </summary>
		public string LPD => GetString(_np.IsLprSupported);

		/// <summary>
		/// Gets the LPD queue name.
		/// </summary>
		public string LPD_Queue => _np.LprQueue;

		/// <summary>
		/// Gets an indication of whether socket/RAW (port 9100) printing is supported.
		/// </summary>
		public string SOCK => GetString(_np.IsTcpSupported);

		/// <summary>
		/// Gets an indication of whether bi-directional socket/RAW (port 9100) printing is supported.
		/// </summary>
		public string SOCK_BIDI => GetString(_np.IsTcpBidiSupported);

		/// <summary>
		/// Gets the socket/RAW port number (non-standard port numbers not currently supported via scanning).
		/// </summary>
		public string SOCK_Port => (_np.TcpPort.HasValue) ? $"{_np.TcpPort}" : "Unknown";

		/// <summary>
		/// Gets an indication of whether the printer is an IPP/IPPS printer.
		/// </summary>
		public string IPP => GetString(_np.IsIppSupported);

		/// <summary>
		/// Gets the IPP(S) URI.
		/// </summary>
		public string IPP_URI => _np.IppURI;

		/// <summary>
		/// Gets an indication of whether the printer is an IPPS printer using SSL 3.
		/// </summary>
		public string IPP_SSL3 => GetString(_np.IsIppWithSsl3Supported);

		/// <summary>
		/// Gets the IPPS SSL URI.
		/// </summary>
		public string IPP_SSL3_URI => _np.IppSsl3URI;

		/// <summary>
		/// Gets an indication of whether the printer is an IPPS printer using TLS.
		/// </summary>
		public string IPP_TLS => GetString(_np.IsIppWithTlsSupported);

		/// <summary>
		/// Gets the IPPS TLS URI.
		/// </summary>
		public string IPP_TLS_URI => _np.IppTlsURI;

		/// <summary>
		/// Gets the SNMP contact setting.
		/// </summary>
		public string Contact => _np.Contact;

		/// <summary>
		/// Gets the SNMP location setting.
		/// </summary>
		public string Location => _np.Location;

		/// <summary>
		/// Gets an indication of whether the printer supports color.
		/// </summary>
		public string Color => GetString(_np.IsColorSupported);

		/// <summary>
		/// Gets an indication of whether the printer supports duplex.
		/// </summary>
		public string Duplex => GetString(_np.IsDuplexSupported);

		/// <summary>
		/// Gets an indication of whether the printer supports stapling.
		/// </summary>
		public string Staple => GetString(_np.IsStapleSupported);

		/// <summary>
		/// Gets a list of the trays on the printer.
		/// </summary>
		public string Trays => string.Join(";", _np.Trays);

		/// <summary>
		/// Gets an indication of whether SNMP is supported by the printer.
		/// </summary>
		public string SNMP_Enabled => GetString(_np.IsSnmpSupported);

		/// <summary>
		/// Gets the SNMP version.
		/// </summary>
		public string SNMP_Version => _np.SnmpVersion.ToString();

		/// <summary>
		/// Gets the SNMP community.
		/// </summary>
		public string SNMP_Community => _np.SnmpCommunity ?? string.Empty;

		/// <summary>
		/// Gets the SNMP username.
		/// </summary>
		public string SNMP_UserName => _np.SnmpUserName ?? string.Empty;

		/// <summary>
		/// Gets the SNMP authentication protocol.
		/// </summary>
		public string SNMP_AuthProtocol => _np.SnmpAuthProtocol.ToString();

		/// <summary>
		/// Gets the SNMP authentication passphrase.
		/// </summary>
		public string SNMP_AuthPassphrase => _np.SnmpAuthPassphrase ?? string.Empty;

		/// <summary>
		/// Gets the SNMP privacy protocol.
		/// </summary>
		public string SNMP_PrivacyProtocol => _np.SnmpPrivProtocol.ToString();

		/// <summary>
		/// Gets the SNMP privacy passphrase.
		/// </summary>
		public string SNMP_PrivacyPassphrase => _np.SnmpPrivPassphrase ?? string.Empty;

		/// <summary>
		/// Gets the IEEE1284 Manufacturer field from the printer.
		/// </summary>
		public string IEEE1284_Manufacturer => _np.IEEE1284DeviceID != null ? _np.IEEE1284DeviceID.Manufacturer : string.Empty;

		/// <summary>
		/// Gets the IEEE1284 Model field from the printer.
		/// </summary>
		public string IEEE1284_Model => _np.IEEE1284DeviceID != null ? _np.IEEE1284DeviceID.Model : string.Empty;

		/// <summary>
		/// Gets the IEEE1284 Description field from the printer.
		/// </summary>
		public string IEEE1284_Description => _np.IEEE1284DeviceID != null ? _np.IEEE1284DeviceID.Description : string.Empty;

		/// <summary>
		/// Gets the IEEE1284 Compatible ID (e.g. MFG:;MDL:;CLS:;DES:;CMD:) from the printer.
		/// </summary>
		public string IEEE1284_CompatibleID => _np.IEEE1284DeviceID != null ? _np.IEEE1284DeviceID.CompatibleID : string.Empty;

		/// <summary>
		/// Gets the IEEE1284 Command Set from the printer.
		/// </summary>
		public string IEEE1284_CommandSet => _np.IEEE1284DeviceID != null ? string.Join(";", _np.IEEE1284DeviceID.CommandSet) : string.Empty;

		/// <summary>
		/// Initializes a new instance of the FormattedNetworkPrinter class.
		/// </summary>
		/// <param name="np_">The network printer to be converted.</param>
		public FormattedNetworkPrinter(NetworkPrinter np_)
		{
			// No null check here; a null printer makes every property throw when read.
			_np = np_;
		}

		/// <summary>
		/// Gets a yes/no string representation of the boolean value passed in.
		/// </summary>
		/// <param name="val_">The value to be converted.</param>
		/// <returns>Y if val_ is true, otherwise, N.</returns>
		public static string GetString(bool val_)
		{
			// Booleans are exported as single letters so the columns stay compact, e.g. true
			// becomes "Y".
			return val_ ? "Y" : "N";
		}

		/// <summary>
		/// Header row for the export. Its order must match ToStringList entry for entry, or values
		/// land under the wrong column.
		/// </summary>
		public static List<string> GetFieldNames()
		{
			// 38 names; adding a column means adding it here and in ToStringList at the same
			// position.
			return new List<string>() {
				"IP-Address",
				"Description",
				"PCL",
				"PCL6",
				"PS",
				"PJL",
				"PDF",
				"XPS",
				"LPD",
				"LPD-Queue",
				"SOCK",
				"SOCK-BIDI",
				"SOCK-Port",
				"IPP",
				"IPP-URI",
				"IPP-SSL3",
				"IPP-SSL3-URI",
				"IPP-TLS",
				"IPP-TLS-URI",
				"Contact",
				"Location",
				"Color",
				"Duplex",
				"Staple",
				"Trays",
				"SNMP-Enabled",
				"SNMP-Version",
				"SNMP-Community",
				"SNMP-Username",
				"SNMP-Auth-Protocol",
				"SNMP-Auth-Passphrase",
				"SNMP-Priv-Protocol",
				"SNMP-Priv-Passphrase",
				"IEEE1284-Manufacturer",
				"IEEE1284-Model",
				"IEEE1284-Description",
				"IEEE1284-Compatible-ID",
				"IEEE1284-Command-Set",
			};
		}

		/// <summary>
		/// One data row in the same order as GetFieldNames. SNMP credentials are included as plain
		/// text.
		/// </summary>
		public List<string> ToStringList()
		{
			// IPAddress, Trays and the SNMP version and protocol columns read the printer without
			// a null check, so those must be set before a row is built.
			return new List<string>() {
				this.IPAddress,
				this.Description,
				this.PCL,
				this.PCL6,
				this.PS,
				this.PJL,
				this.PDF,
				this.XPS,
				this.LPD,
				this.LPD_Queue,
				this.SOCK,
				this.SOCK_BIDI,
				this.SOCK_Port,
				this.IPP,
				this.IPP_URI,
				this.IPP_SSL3,
				this.IPP_SSL3_URI,
				this.IPP_TLS,
				this.IPP_TLS_URI,
				this.Contact,
				this.Location,
				this.Color,
				this.Duplex,
				this.Staple,
				this.Trays,
				this.SNMP_Enabled,
				this.SNMP_Version,
				this.SNMP_Community,
				this.SNMP_UserName,
				this.SNMP_AuthProtocol,
				this.SNMP_AuthPassphrase,
				this.SNMP_PrivacyProtocol,
				this.SNMP_PrivacyPassphrase,
				this.IEEE1284_Manufacturer,
				this.IEEE1284_Model,
				this.IEEE1284_Description,
				this.IEEE1284_CompatibleID,
				this.IEEE1284_CommandSet
			};
		}
	}
}
