using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Parses an IEEE 1284 device ID string of semicolon-separated KEY:VALUE pairs into named
	/// fields; unknown keys are dropped.
	/// </summary>
	public class IEEE1284DeviceID
	{
		/// <summary>
		/// Command sets accumulate across repeated keys, while scalar fields keep the last value
		/// seen.
		/// </summary>
		public List<string> ActiveCommandSet { get; private set; } = new List<string>();
		public string Class { get; set; } = string.Empty;
		public List<string> CommandSet { get; private set; } = new List<string>();
		public string Comment { get; set; } = string.Empty;
		public string CompatibleID { get; set; } = string.Empty;
		public string Description { get; set; } = string.Empty;
		public string FirmwareVersion { get; set; } = string.Empty;
		public string Manufacturer { get; set; } = string.Empty;
		public string Model { get; set; } = string.Empty;
		public string Revision { get; set; } = string.Empty;
		public string SerialNumber { get; set; } = string.Empty;
		/// <summary>
		/// Keeps the raw input as given, including null, until RebuildFullDeviceID replaces it.
		/// </summary>
		public string FullDeviceID { get; set; } = string.Empty;

		public IEEE1284DeviceID(string deviceId_)
		{
			// Example print device ID:
			// MFG:Xerox;CID:XRX_PS17;DES:Xerox WorkCentre 6505;MDL:WorkCentre 6505;CMD:ACL,POSTSCRIPT,
			// PDF,SPL,AHM,GIO,DYN,XPS,PJL;CLS:PRINTER;TYP:10;POST:PDFVT,XPS-D,AHM-D;COLOR:Y;DUPLEX:Y;
			// POSTRIP:Y;BIN:Y;PRNIDEV:PRN;PRNADMC:Y;PRNADMR:Y;PRNPRED:N;PRNARCH:N;PRNSAMPER:Y;
			// PRNSAENC:Y;IOP:40$;WELLKNOWN:TR-PJL,FF-PJL-ECO;MFGX:Xerox;MDLX:WorkCentre 6505;

			// Example from Kyocera:
			// COMMAND SET:PJL,PCL5e,PJLXTM,KPDL,298,299,300,QPDLEXT,GL/2,PCLXL;MANUFACTURER:KYOCERA;
			// TONERLEVEL:98^42^64^97;*JLLANG:ENG,ENG_ECO,ENG_QUIET,PLATFORM,ENG_VIP;RESPONSE:Y;COLOR:N;
			// MODEL:FS-1135MFP;MODE:PDL;COMMENT:RESPOND,DEVID,PAPERINPUT,VERSIONINFO,COUNTINFO,ERRCODE,
			// CAP,PDLSTATUS,STATUSCODE,DEVSTATUS,QTY;COMMENT:NOZZLE>=4,BOXNO>=4,BOXSIZE=50,BOXLANG>=1*;

			// Example from Konica-Minolta:
			// MFG:KONICA MINOLTA;CID:KONICA MINOLTA UNIVERSAL PS3;MDL:KONICA MINOLTA C554SerieS
			// (PS3);CMD:JPEG,BDC,PJL,ESC,PCL,POSTSCRIPT;COMMENT:ON;COMMAND SET:JPEG,BDC,PJL,ESC,PCL,
			// POSTSCRIPT;FIRMWARE:P00-N23-F00;DRIVERMODE:PS3;PDLNAME:KONICA MINOLTA UNIVERSAL PS3

			// It looks like the MDL should always be present, but the MODEL value isn't.
			// COMMAND SET is what we use.
			// MFG is almost always present if available.

			this.FullDeviceID = deviceId_;
			// A null ID parses as no pairs, leaving every field at its empty default.
			string[] pairs = (deviceId_ ?? "").Split(';');
			// NOTE: The COMMAND SET field tends to contain command codes that often look similar to pair formed fields, but it's not a problem as we're splitting the key/value pair on the first : found
			foreach (string pair in pairs)
			{
				// Splitting on the first colon only keeps values that contain colons intact, e.g.
				// "FIRMWARE:P00-N23-F00" or "COMMENT:NOZZLE>=4".
				string[] kvp = pair.Split(new char[] { ':' }, 2);
				// Fragments without a colon, such as the empty one after a trailing semicolon, are
				// skipped.
				if (kvp.Length == 2)
				{
					string val = kvp[1].Trim();
					// Keys are matched case-insensitively but not trimmed, so " MFG" with a
					// leading space falls to the default.
					switch (kvp[0].ToUpperInvariant())
					{
						case "ACTIVE COMMAND SET":
							// Each entry is trimmed, so "PJL, PCL" yields "PJL" and "PCL".
							this.ActiveCommandSet.AddRange(val.Split(',').Select(str => str.Trim()));
							break;
						case "CLASS":
						case "CLS":
							this.Class = val;
							break;
						case "CMD":
						case "COMMAND SET":
							// CMD and COMMAND SET both append, so a device sending both lists each
							// command twice, as in the Konica-Minolta sample.
							this.CommandSet.AddRange(val.Split(',').Select(str => str.Trim()));
							break;
						case "CMT":
						case "COMMENT":
							this.Comment = val;
							break;
						case "CID":
						case "COMPATIBLE ID":
							this.CompatibleID = val;
							break;
						case "DES":
						case "DESCRIPTION":
							this.Description = val;
							break;
						case "FW":
						case "FIRMWARE":
							this.FirmwareVersion = val;
							break;
						case "MFG":
						case "MFR":
						case "MANUFACTURER":
							this.Manufacturer = val;
							break;
						case "MDL":
						case "MODEL":
							this.Model = val;
							break;
						case "REV":
						case "REVISION":
							this.Revision = val;
							break;
						case "SN":
						case "SER":
						case "SERN":
						case "SERIALNUMBER":
							this.SerialNumber = val;
							break;
						default:
							// Ignore others
							break;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the FullDeviceID based on the values in the class instance.
		/// </summary>
		public void RebuildFullDeviceID()
		{
			// Writes short keys in a fixed order, so the result may differ from the string the
			// device sent.
			StringBuilder did = new StringBuilder();
			if (this.ActiveCommandSet.Count > 0)
			{
				did.Append("ACTIVE COMMAND SET:").Append(string.Join(",", this.ActiveCommandSet)).Append(';');
			}
			if (!string.IsNullOrEmpty(this.Class))
			{
				did.Append("CLS:").Append(this.Class).Append(';');
			}
			// CMD, MFG and MDL are always written, even when empty, e.g. "CMD:;MFG:;MDL:;".
			did.Append("CMD:").Append(string.Join(",", this.CommandSet)).Append(';');
			if (!string.IsNullOrEmpty(this.Comment))
			{
				did.Append("CMT:").Append(this.Comment).Append(';');
			}
			if (!string.IsNullOrEmpty(this.Description))
			{
				did.Append("DES:").Append(this.Description).Append(';');
			}
			if (!string.IsNullOrEmpty(this.FirmwareVersion))
			{
				did.Append("FW:").Append(this.FirmwareVersion).Append(';');
			}
			did.Append("MFG:").Append(this.Manufacturer).Append(';');
			did.Append("MDL:").Append(this.Model).Append(';');
			if (!string.IsNullOrEmpty(this.Revision))
			{
				did.Append("REV:").Append(this.Revision).Append(';');
			}
			if (!string.IsNullOrEmpty(this.SerialNumber))
			{
				did.Append("SN:").Append(this.SerialNumber).Append(';');
			}
			this.FullDeviceID = did.ToString();
		}

		/// <summary>
		/// Retrieves a string of all of the impacted fields.
		/// </summary>
		public override string ToString()
		{
			return this.FullDeviceID;
		}
	}
}
