/*
 * Stores a staged Windows printer driver: its INF data, OS support flags, import state, IPP target
 * details and relations to source, mapped and deployed drivers. Each language list is kept as a
 * single string column. A [NotMapped] list property beside it converts to and from that string
 * through DriverLanguageUtils, so the string is what the database stores. Enum-typed properties
 * serialize as member names through StringEnumConverter.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
    public class StagedWindowsDriver
    {
        // Required for all composite types (this and inherited below) used with ODATA
        // See https://docs.microsoft.com/en-us/aspnet/core/web-api/odata-net-core-7#keyless-entity
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        // Data from INF, mapped to by Windows and Network printers --------------------------

        [CaseInsensitive]
        public string Manufacturer { get; set; }

        [CaseInsensitive]
        public string DriverName { get; set; }

        [CaseInsensitive]
        public string OptionsName { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DriverPlatform InstallPlatform { get; set; }

        public bool IsWindows2000Supported { get; set; }

        public bool IsWindowsXpSupported { get; set; }

        public bool IsWindows2003Supported { get; set; }

        public bool IsWindowsVistaSupported { get; set; }

        public bool IsWindows7Supported { get; set; }

        public bool IsWindows8Supported { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public DriverDefaultProtocol DefaultProtocol { get; set; }

        public bool IsDefaultConfiguration { get; set; }

        public string InfLanguageLCIDs { get; set; }

        /// <summary>
        /// [NotMapped] keeps this list out of the database mapping. Reads and writes pass through
        /// InfLanguageLCIDs, and there is no separate list storage.
        /// </summary>
        [NotMapped]
        [JsonProperty]
        [JsonIgnore]
        public List<int> InfLanguageLCIDList
        {
            // Parses the string again on every read and returns a new list. Adding to or removing
            // from the returned list does not change InfLanguageLCIDs.
            get { return DriverLanguageUtils.ConvertToLCIDList(this.InfLanguageLCIDs).ToList(); }

            // Assigning a whole list is the only way to change the stored string through this
            // property.
            set { this.InfLanguageLCIDs = DriverLanguageUtils.ConvertToLCIDString(value); }
        }

        public string InfLanguageTags { get; set; }

        [NotMapped]
        [JsonProperty]
        [JsonIgnore]
        public List<string> InfLanguageTagList
        {
            // Like the LCID list, this returns a fresh copy, so to persist changes you must assign
            // a list.
            get { return DriverLanguageUtils.ConvertToTagList(this.InfLanguageTags).ToList(); }

            set { this.InfLanguageTags = DriverLanguageUtils.ConvertToTagString(value); }
        }

        /// <summary>
        /// Rejected LCIDs and tags use the same string-backed pattern as the accepted ones, with
        /// their own columns.
        /// </summary>
        public string InfLanguageRejectLCIDs { get; set; }

        [NotMapped]
        [JsonProperty]
        [JsonIgnore]
        public List<int> InfLanguageRejectLCIDList
        {
            get { return DriverLanguageUtils.ConvertToLCIDList(this.InfLanguageRejectLCIDs).ToList(); }

            set { this.InfLanguageRejectLCIDs = DriverLanguageUtils.ConvertToLCIDString(value); }
        }

        public string InfLanguageRejectTags { get; set; }

        [NotMapped]
        [JsonProperty]
        [JsonIgnore]
        public List<string> InfLanguageRejectTagList
        {
            get { return DriverLanguageUtils.ConvertToTagList(this.InfLanguageRejectTags).ToList(); }

            set { this.InfLanguageRejectTags = DriverLanguageUtils.ConvertToTagString(value); }
        }

        // End of driver data ----------------------------------------------------------------


        [JsonConverter(typeof(StringEnumConverter))] 
        public StagedWindowsDriverState State { get; set; }

        /// <summary>
        /// ImportStartTime and ImportMessage hold the import's start time and text, alongside
        /// State.
        /// </summary>
        public DateTimeOffset? ImportStartTime { get; set; }

        public string ImportMessage { get; set; }


        // VPSX printer-driver mapping info (used when building IPP URL for this driver)


        // IPP URL is for PCL6 VPS on the VPS host
        public string VpsxIppUri { get; set; }
        
        [CaseInsensitive] 
        public string VPSID { get; set; }

        public string DriverIndexKey { get; set; }


        // Relations

        // Can be null for imported drivers; must be set for deployed versions
        public long? SourceWindowsDriverId { get; set; }
        /// <summary>
        /// Navigation for SourceWindowsDriverId. It has no value when the id is null.
        /// </summary>
        public virtual WindowsDriver SourceWindowsDriver { get; set; }

        public virtual ICollection<WindowsDriver> MappedWindowsDrivers { get; set; } // 0..N

        public virtual ICollection<DeployedWindowsDriver> DeployedDrivers { get; set; } // 0..M

        public virtual WindowsDriverConfig SourceConfig { get; set; } // 0-1 : Useful for drivers deployed with .NET driver service


        // INF reference printer information
        public string ReferencePrinter { get; set; }
    }
}
