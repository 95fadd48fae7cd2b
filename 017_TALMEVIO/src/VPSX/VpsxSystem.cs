/*
 * Holds system-wide settings and resolves paths from them. VpsxSystem is a plain property bag that
 * VpsxUtils.FindVpsxSystemInfo fills from vpsstart.ini through VpsxIniSerializer<VpsxSystem>.
 * VpsxSystemExtensions then turns SERVROOT and the optional directory properties into full paths,
 * finds a queue's file in the printer directory, and deserializes that file into a VpsxQueue. Each
 * directory getter needs SERVROOT set whenever the chosen directory is relative.
 */
using System;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace TALMEVIO.VPSX;
/// <summary>
/// The int defaults here, such as TCPPORT 5501 and the 48 shared by SNAPEXPR, LOGEXPR and ACCTEXPR,
/// are plain literals with no range check; any int, including 0 or a negative, can be stored.
/// </summary>
public class VpsxSystem
{
	public int TCPPORT { get; set; } = 5501;
	public string VPSSYSID { get; set; }
	public string SYSDESC { get; set; }
	public int TCPPORTIS { get; set; }
	public int TCPPORTI { get; set; } = 631;
	public int TCPPORTL { get; set; } = 515;
	public int TCPPORTQ { get; set; } = 5500;
	public int EXPINTVL { get; set; } = 10;
	public int SNAPEXPR { get; set; } = 48;
	public int LOGEXPR { get; set; } = 48;
	public int LOGSIZE { get; set; } = 4;
	public string CFGENCRYPT { get; set; } = "NONE";
	public string WEBURL { get; set; }
	/// <summary>
	/// SNMP defaults to true here, while VpsxQueue.SNMP starts false.
	/// </summary>
	public bool SNMP { get; set; } = true;
	public int SNMPPOLL { get; set; } = 30;
	public int SNMPVERSION { get; set; } = 1;
	public string SNMPREADUSER { get; set; } = "admin";
	public string SNMPAUTHPROT { get; set; } = "NONE";
	public string SNMPAUTHPSWD { get; set; }
	public string SNMPAUTHTYPE { get; set; } = "P";
	public string SNMPPRIVPROT { get; set; } = "NONE";
	public string SNMPPRIVPSWD { get; set; }
	public string SNMPPRIVTYPE { get; set; } = "P";
	public bool LOG { get; set; }
	public bool SYSLOG { get; set; }
	public bool DRVUPDATE { get; set; } = true;
	/// <summary>
	/// SERVROOT has no default; GetDirectoryFromRoot passes it to Path.Combine, which throws
	/// ArgumentNullException if it is still null and the directory in use is relative.
	/// </summary>
	public string SERVROOT { get; set; }
	/// <summary>
	/// ACCTDIR through TMPDIR may be empty, relative or rooted; the directory getters below resolve
	/// them against SERVROOT.
	/// </summary>
	public string ACCTDIR { get; set; }
	public string AUDITDIR { get; set; }
	public string CNTLDIR { get; set; }
	public string DRVDIR { get; set; }
	public string LICDIR { get; set; }
	public string LOGDIR { get; set; }
	public string PCMDDIR { get; set; }
	public string PRTRDIR { get; set; }
	public string SEPARDIR { get; set; }
	public string SNAPDIR { get; set; }
	public string SPOOLDIR { get; set; }
	public string TMPDIR { get; set; }
	public bool RTM { get; set; } = true;
	public string DKEY { get; set; }
	public string SERVER1 { get; set; }
	public string SERVER2 { get; set; }
	public string SERVER3 { get; set; }
	public string SERVER4 { get; set; }
	public string SERVER5 { get; set; }
	public string SERVER6 { get; set; }
	public string SERVER7 { get; set; }
	public string SERVER8 { get; set; }
	public string SERVER9 { get; set; }
	public string TCPHOST { get; set; }
	public string TCPDMN { get; set; }
	public int FILTMAX { get; set; }
	public int FILTUID { get; set; }
	public int FILTGID { get; set; }
	public string CFGUSERS { get; set; }
	public string DRVUSERS { get; set; }
	public string DRVHOSTS { get; set; }
	public bool ACCT { get; set; }
	public string ACCTREC { get; set; }
	public int ACCTEXPR { get; set; } = 48;
	public int ACCTSIZE { get; set; } = 2;
	public bool AUDIT { get; set; }
	public string AUDITHOST { get; set; }
	public int AUDITINTVL { get; set; } = 2;
	public int AUDITEXPR { get; set; } = 168;
	public bool MAIL { get; set; }
	public string MAILHOST { get; set; }
	public string SAPUSER { get; set; }
	public string SAPPSWD { get; set; }
	public string SAPCLNT { get; set; }
	public bool SAPTRACE { get; set; }
	public int SAPTIMEOUT { get; set; } = 60;
	public int USEROPTS { get; set; }
	public string SSLCHAINFILE { get; set; }
	public string SSLKEYFILE { get; set; }
	public string SSLPASSPHRASE { get; set; }
	public string SSLCAFILE { get; set; }
	public bool XCMD { get; set; }
	public string XCMDPATH { get; set; }
	public string XCMDARGS { get; set; }
	public string XCMDJOBEVENTS { get; set; }
	public string XCMDDEVEVENTS { get; set; }
	public string XCMDJOBVARS { get; set; }
	public string XCMDDEVVARS { get; set; }
	public int XCMDUID { get; set; }
	public int XCMDGID { get; set; }
	public int TRACE { get; set; }
	public string LICFILE { get; set; }
	public string KEYPDF2IFF { get; set; }
	public string KEYPDF2PCL { get; set; }
	public string KEYPDF2PS { get; set; }
	public string KEYPDF2PCL6 { get; set; }
	public string KEYPDF2ZPL { get; set; }
	public string KEYXPS2PCL { get; set; }
}

// Extension methods for VpsxSystem to provide default values
// when the VPSX INI file does not specify custom directories
public static class VpsxSystemExtensions
{
	public const string DefaultAccountingDirectory = "acct";
	public const string DefaultAuditDirectory = "audit";
	public const string DefaultControlDirectory = "control";
	public const string DefaultPrinterDriverDirectory = "drv";
	public const string DefaultPrinterLicenseDirectory = "lic";
	public const string DefaultLogDirectory = "log";
	public const string DefaultPcmdDirectory = "pcmd";
	public const string DefaultPrinterDirectory = "prtr";
	public const string DefaultSeparDirectory = "separ";
	public const string DefaultSnapDirectory = "snap";
	public const string DefaultSpoolDirectory = "spool";
	public const string DefaultTempDirectory = "temp";

	/// <summary>
	/// Each getter hands its own directory property and default name to GetDirectoryFromRoot; for
	/// example, SERVROOT "C:\VPSX" with ACCTDIR unset gives "C:\VPSX\acct".
	/// </summary>
	public static string GetAccountingDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.ACCTDIR, DefaultAccountingDirectory);
	public static string GetControlDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.CNTLDIR, DefaultControlDirectory);
	public static string GetPrinterDriverDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.DRVDIR, DefaultPrinterDriverDirectory);
	public static string GetPrinterLicenseDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.LICDIR, DefaultPrinterLicenseDirectory);
	public static string GetLogDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.LOGDIR, DefaultLogDirectory);
	public static string GetPcmdDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.PCMDDIR, DefaultPcmdDirectory);
	public static string GetPrinterDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.PRTRDIR, DefaultPrinterDirectory);
	public static string GetSeparDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.SEPARDIR, DefaultSeparDirectory);
	public static string GetSnapDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.SNAPDIR, DefaultSnapDirectory);
	public static string GetSpoolDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.SPOOLDIR, DefaultSpoolDirectory);
	public static string GetTempDirectory(this VpsxSystem system) => GetDirectoryFromRoot(system.SERVROOT, system.TMPDIR, DefaultTempDirectory);

	/// <summary>
	/// Builds the queue's file path as the printer directory plus the queue name with no extension,
	/// and throws rather than return a path that does not exist.
	/// </summary>
	public static string GetPrtrFile(this VpsxSystem system, string queue)
	{
		// A null or empty queue is rejected before any path work, since Path.Combine with an empty
		// name would yield the printer directory itself.
		if (string.IsNullOrEmpty(queue))
		{
			throw new ArgumentException("A valid queue must be specified.");
		}

		var prtrDir = system.GetPrinterDirectory();
		var prtrFile = System.IO.Path.Combine(prtrDir, queue);
		// The existence check happens only at call time, so a file removed afterwards still fails
		// later, inside the deserializer.
		if (!System.IO.File.Exists(prtrFile))
		{
			throw new System.IO.FileNotFoundException($"Could not find the expected PRTR file for queue '{queue}'", prtrFile);
		}

		return prtrFile;
	}

	/// <summary>
	/// Resolves the file with GetPrtrFile, so its ArgumentException or FileNotFoundException
	/// reaches the caller, then deserializes with a serializer created anew on each call.
	/// </summary>
	public static VpsxQueue GetQueueInfo(this VpsxSystem system, string queue)
	{
		var serializer = new VpsxIniSerializer<VpsxQueue>();
		var prtrFile = GetPrtrFile(system, queue);

		return serializer.Deserialize(prtrFile);
	}

	/// <summary>
	/// Not an async method: GetPrtrFile runs synchronously, so a bad queue name or a missing file
	/// throws directly from this call instead of faulting the returned Task; only the
	/// deserialization itself is asynchronous.
	/// </summary>
	public static Task<VpsxQueue> GetQueueInfoAsync(this VpsxSystem system, string queue)
	{
		var serializer = new VpsxIniSerializer<VpsxQueue>();
		var prtrFile = GetPrtrFile(system, queue);

		return serializer.DeserializeAsync(prtrFile);
	}

	/// <summary>
	/// Uses defaultDir when dir is null or empty, then joins the result to root unless it is
	/// already rooted.
	/// </summary>
	private static string GetDirectoryFromRoot(string root, string dir, string defaultDir)
	{
		dir = string.IsNullOrEmpty(dir) ? defaultDir : dir;
		// Rooted values bypass root entirely: LOGDIR "D:\logs" stays "D:\logs", while LOGDIR
		// "logs" under SERVROOT "C:\VPSX" becomes "C:\VPSX\logs".
		if (!System.IO.Path.IsPathRooted(dir))
		{
			return System.IO.Path.Combine(root, dir);
		}
		else
		{
			return dir;
		}
	}
}
