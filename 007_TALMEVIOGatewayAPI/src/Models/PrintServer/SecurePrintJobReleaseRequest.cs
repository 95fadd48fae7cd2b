using System.Text.Json.Serialization;

using System.ComponentModel.DataAnnotations;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    /// <summary>
    /// A class that is used as the request to the PrintServer Edge service to release all jobs in the secure print queue for user (also known as PersonalQ)
    /// </summary>
    public class SecurePrintJobReleaseRequest
    {
        /// <summary>
        /// Gets or sets the user's login name, in the form "User" or "Domain\\User"
        /// </summary>
        [Required]
        public string User { get; set; }

        /// <summary>
        /// Gets or sets the name of the user's secure print queue
        /// </summary>
        [Required]
        public string PersonalQ { get; set; }

        /// <summary>
        /// Gets or sets the print server edge server that hosts the secure print queue
        /// </summary>
        [Unrestricted("There are no constraints on the value of Server")]
        public string Server { get; set; }

        /// <summary>
        /// Gets or sets the name of the physical printer to redirect jobs to
        /// </summary>
        [Required]
        public string Printer { get; set; }

        /// <summary>
        /// Gets or sets the printer's IP address or host name
        /// </summary>
        [Unrestricted("There are no constraints on the value of PrinterHost")]
        public string PrinterHost { get; set; }  

        /// <summary>
        /// Gets or sets the port to connect to on the printer
        /// </summary>
        public int PrinterPort { get; set; }

        /// <summary>
        /// Gets or sets the communication type used to connect to the printer
        /// </summary>
        [Unrestricted("There are no constraints on the value of CommType")]
        public string CommType { get; set; }

        /// <summary>
        /// Gets or sets the LPD queue name
        /// </summary>
        [Unrestricted("There are no constraints on the value of RemoteQueue")]
        public string RemoteQueue { get; set; }

        /// <summary>
        /// Gets or sets the address family to use to connect to the printer.  Specify one of 
        ///   AF_UNSPEC (let system decide which to use)
        ///   AF_INET (IPv4)
        ///   AF_INET6 (IPv6)
        /// </summary>
        [Unrestricted("There are no constraints on the value of TcpFamily")]
        public string TcpFamily { get; set; }

        /// <summary>
        /// Gets or sets the bitflags used to control whether this printer job can be released to the printer.
        /// </summary>
        public int PrinterOpts { get; set; }

        /// <summary>
        /// Gets or sets the bitflags that control the print processor behavior when this job is printed.
        /// </summary>
        public int WinOpts { get; set; }

        /// <summary>
        /// Gets or sets the bitflags that affect how data is written to the printer in the event of a write failure.
        /// </summary>
        public int TcpOpts { get; set; }

        /// <summary>
        /// Gets or sets the SSL bitflags used for the connection to the printer.
        /// </summary>
        public int SslOpts { get; set; }

        /// <summary>
        /// Gets or sets the TCP connect timeout value
        /// </summary>
        public int TcpCto { get; set; }

        /// <summary>
        /// Gets or sets the TCP keepalive timer value
        /// </summary>
        public int TcpMrd { get; set; }

        /// <summary>
        /// Gets or sets the whether the job should be kept on release - "print and keep" a.k.a. reprint
        /// </summary>
        public bool PrintKeep { get; set; }

        /// <summary>
        /// Gets or sets the SNMP data used when releasing the jobs
        /// </summary>
        public SecureReleaseSnmpInfo SnmpInfo { get; set; }

        /// <summary>
        /// Gets or sets the print job attributes that can override the job's default - retain and copies
        /// </summary>
        public SecureReleaseOverridingAttributes OverridingAttrs { get; set; }

        /// <summary>
        /// Gets or sets the job ticket data for individual jobs
        /// </summary>
        public System.Collections.Generic.ICollection<SecurePrintJobReleaseData> Jobs { get; set; } = new System.Collections.Generic.List<SecurePrintJobReleaseData>();
    }

    /// <summary>
    /// A class that holds the per-job data for secure printing release requests.
    /// </summary>
    public class SecurePrintJobReleaseData
    {
        /// <summary>
        /// Gets or sets the job id of the item in the Print Server queue
        /// </summary>
        public string GlobalId { get; set; }

        /// <summary>
        /// Gets or sets the job ticket for the job.
        /// </summary>
        public string Ticket { get; set; }
    }

    /// <summary>
    /// Properties that affect how a print job is printed, or handled.  These property values override the defaults set for the job.  These
    /// property values **do not** get stored as part of the job, they are only used when printing or releasing the job specified.
    /// Camel case is used due to the fact that they become a part of the JSON print job payload.
    /// </summary>
    public class SecureReleaseOverridingAttributes
    {
        /// <summary>
        /// Gets or sets the number of minutes to retain the job - only pertinent for print and keep type jobs. If not specified, the value from the job will be used.
        /// </summary>
        [JsonPropertyName("retain")]
        public int? Retain { get; set; }

        /// <summary>
        /// Gets or sets the number of copies of the job - only for jobs that support multiple copies. if not specified, the value from the job will be used.
        /// </summary>
        [JsonPropertyName("copies")]
        public int? Copies { get; set; }
    }

    /// <summary>
    /// SNMP settings used when releasing jobs to the printer.
    /// </summary>
    public class SecureReleaseSnmpInfo
    {
        /// <summary>
        /// Only Enabled and the V1/V3 members carry explicit JSON names here; Version, V1 and V3
        /// are written under whatever naming policy the serializer options apply.
        /// </summary>
        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Nothing here ties Version to which of V1 or V3 is filled in; when absent it stays 0.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// V1 and V3 carry no validation attributes, so either or both may be null.
        /// </summary>
        public SecureReleaseSnmpInfoV1 V1 { get; set; }

        public SecureReleaseSnmpInfoV3 V3 { get; set; }
    }

    /// <summary>
    /// SNMP v1 settings.
    /// </summary>
    public class SecureReleaseSnmpInfoV1
    {
        /// <summary>
        /// The wire name is "comm"; renaming the property leaves the JSON unchanged, but editing
        /// this string changes the payload contract.
        /// </summary>
        [JsonPropertyName("comm")]
        public string Community { get; set; }
    }

    /// <summary>
    /// SNMP v3 settings.
    /// </summary>
    public class SecureReleaseSnmpInfoV3
    {
        /// <summary>
        /// These short names are the JSON keys sent in the release payload, so they must stay
        /// exactly as written even if the properties are renamed.
        /// </summary>
        [JsonPropertyName("readUser")]
        public string ReadUser { get; set; }

        [JsonPropertyName("authProt")]
        public string AuthProtocol { get; set; }

        [JsonPropertyName("authType")]
        public string AuthType { get; set; }

        /// <summary>
        /// Sent as a plain string under "authPswd"; it is included in the serialized payload just
        /// like the other fields.
        /// </summary>
        [JsonPropertyName("authPswd")]
        public string AuthPassword { get; set; }

        /// <summary>
        /// Protocol and type are separate string fields with no constraint on their values, so any
        /// combination passes through unchecked.
        /// </summary>
        [JsonPropertyName("privProt")]
        public string PrivacyProtocol { get; set; }

        [JsonPropertyName("privType")]
        public string PrivacyType { get; set; }

        [JsonPropertyName("privPswd")]
        public string PrivacyPassword { get; set; }

        [JsonPropertyName("context")]
        public string Context { get; set; }

    }
}
