using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALMEVIO.PersonalPrint.Service.Models.VPSX
{
    /// <summary>
    /// Provides boolean conversion utilities for VPSX-specific string representations
    /// </summary>
    public static class VpsxBoolExtensions
    {
        /// <summary>
        /// Converts boolean value to short text representation (Y/N)
        /// </summary>
        /// <param name="vpsxBool">The nullable boolean to convert</param>
        /// <returns>"Y" for true, "N" for false, "N" for null</returns>
        public static string ToShortText(this bool? vpsxBool)
        {
            // Null is treated the same as false here, so "N" cannot tell an unknown value from an
            // explicit no.
            if (vpsxBool.HasValue && vpsxBool.Value == true)
                return "Y";
            return "N";
        }

        /// <summary>
        /// Converts boolean value to localized text representation (Yes/No)
        /// </summary>
        /// <param name="vpsxBool">The nullable boolean to convert</param>
        /// <param name="localizer">Localization service for "Yes"/"No" texts</param>
        /// <returns>Localized "Yes" for true, localized "No" for false/null</returns>
        public static string ToLongText(this bool? vpsxBool, IStringLocalizer<Localization>? localizer = null)
        {
            // Without a localizer the fixed English words are returned. With a localizer, the
            // "Yes" and "No" resource keys must exist, or the localizer returns its own fallback
            // for a missing key.
            if (vpsxBool.HasValue && vpsxBool.Value == true)
                return localizer == null ? "Yes" : localizer["Yes"];
            return localizer == null ? "No" : localizer["No"];
        }

        /// <summary>
        /// Parses Y/N string value to boolean
        /// </summary>
        /// <param name="boolString">String to parse ('Y','N', but also 'Yes','No')</param>
        /// <param name="result">Output boolean value</param>
        /// <returns>true if parsing succeeded, false for invalid input</returns>
        public static bool TryParse(string? boolString, out bool result)
        {
            // Matching ignores case through the invariant culture, so "Y", "yes" and "YES" all
            // parse. Surrounding whitespace is not trimmed, so " Y" fails. Null falls into the
            // default branch.
            switch (boolString?.ToLowerInvariant())
            {
                case "y":
                case "yes":
                    result = true;
                    return true;
                case "n":
                case "no":
                    result = false;
                    return true;
                default:
                    // The out value is set to false even on failure. Callers must check the return
                    // value to tell "N" apart from input that could not be parsed.
                    result = false;
                    return false;
            }
        }
    }
    
    /// <summary>
    /// Represents a floor plan image associated with a specific location (used for map background)
    /// </summary>
    public class VpsxFloorPlan
    {
        /// <summary>
        /// Location this floor plan represents
        /// </summary>
        public VpsxLocation Location { get; set; }
        
        /// <summary>
        /// Raw binary data of the floor plan image
        /// </summary>
        public byte[] ImageData { get; set; }
        
        /// <summary>
        /// Width of the floor plan image in pixels
        /// </summary>
        public int ImageWidth { get; set; } = 0;
        
        /// <summary>
        /// Height of the floor plan image in pixels
        /// </summary>
        public int ImageHeight { get; set; } = 0;

        /// <summary>
        /// Initializes a new instance of the VpsxFloorPlan class
        /// </summary>
        /// <param name="loc">Location associated with this floor plan</param>
        /// <param name="data">Raw image data for the floor plan</param>
        public VpsxFloorPlan(VpsxLocation loc, byte[] data) { Location = loc; ImageData = data; }
    };

    /// <summary>
    /// Represents hierarchical location path with navigation utilities
    /// </summary>
    public class VpsxLocation
    {
        /// <summary>
        /// Final core location name (e.g., "Room 308" in path "Technical Services/Room 308")
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Full hierarchical path (e.g., "Technical Services/Room 308")
        /// </summary>
        public string FullPath { get; set; }
        
        /// <summary>
        /// Indicates if this location has child locations (for UI navigation)
        /// </summary>
        public bool IsParent { get; set; }

        /// <summary>
        /// Initializes a new empty instance of VpsxLocation
        /// </summary>
        public VpsxLocation() {}
        
        /// <summary>
        /// Initializes a new VpsxLocation with specified path
        /// </summary>
        /// <param name="loc">Full hierarchical location path (e.g., "Building/Floor/Room")</param>
        /// <param name="parent">Set to true if this location has children</param>
        public VpsxLocation(string loc, bool parent)
        {
            // A null path is stored as empty, so FullPath is never null after this constructor.
            // The parameterless constructor does not do this, and leaves both strings null.
            FullPath = loc ?? string.Empty;
            // Split always returns at least one element, so this is the text after the last '/',
            // or the whole path when there is no '/'. A path ending in '/' gives an empty Name.
            Name = FullPath.Split('/').LastOrDefault() ?? string.Empty;
            IsParent = parent;
        }

        /// <summary>
        /// Breaks down hierarchical path into individual location components
        /// </summary>
        /// <returns>Sequence of locations from root to deepest level</returns>
        public IEnumerable<VpsxLocation> GetLocationsInPath()
        {
            // A null or empty path yields no levels at all, not a single empty level. This matches
            // a location built from a null path, which has FullPath set to the empty string.
            if (string.IsNullOrEmpty(FullPath))
                yield break;

            // The builder keeps the path prefix seen so far, so each yielded level gets its
            // cumulative FullPath. For "A/B/C" this gives "A", "A/B" and "A/B/C", not only the
            // single segment names.
            var sb = new StringBuilder();
            var parts = FullPath.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                // A separator is added only between segments, so no yielded FullPath starts or
                // ends with '/' unless the source path does. Empty segments from "//" or a
                // trailing '/' are kept and yielded as levels with an empty Name.
                if (i != 0) sb.Append('/');
                sb.Append(parts[i]);

                bool isLast = i == parts.Length - 1;

                // Every level except the deepest is marked as a parent, because it contains the
                // next part of the path. The deepest level keeps this instance's own IsParent
                // value, so "A/B" with IsParent false yields A (parent) and then A/B (not parent).
                yield return new VpsxLocation
                {
                    Name = parts[i],
                    FullPath = sb.ToString(),
                    IsParent = !isLast || IsParent
                };
            }
        }
    };

    /// <summary>
    /// Handles pagination metadata for paginated printer result sets
    /// </summary>
    public class VpsxPaginationInfo
    {
        /// <summary>
        /// Index of first item in the current page
        /// </summary>
        public int? FirstItem { get; set; }
        
        /// <summary>
        /// Index of last item in the current page
        /// </summary>
        public int? LastItem { get; set; }
        
        /// <summary>
        /// Total number of items in current page
        /// </summary>
        public int? ItemCount { get; set; }

        /// <summary>
        /// Indicates if pagination data is valid and complete
        /// </summary>
        public bool IsValid => FirstItem.HasValue && LastItem.HasValue && ItemCount.HasValue;
    };

    /// <summary>
    /// Represents a printer in the VPSX system with full configuration details
    /// </summary>
    public class VpsxPrinter
    {
        /// <summary>
        /// Unique base64 encoded identifier derived from printer IPP URL
        /// </summary>
        public string Id { get; set; }
        
        /// <summary>
        /// Machine-readable printer name (e.g., "PR-109-C1", "pr290-1")
        /// </summary>
        public string Printer { get; set; }
        
        /// <summary>
        /// Internal VPSX identifier for the printer
        /// </summary>
        public string VPSID { get; set; }
        
        /// <summary>
        /// Internet Printing Protocol URL (e.g., "ipps://cups.example.org:443/ipp/print/990D3F5E")
        /// </summary>
        public string IppUrl { get; set; }
        
        /// <summary>
        /// Current operational status message (e.g., "Idle", "Printing", "Stopped")
        /// </summary>
        public string StatusInfo { get; set; }
        
        /// <summary>
        /// Total number of jobs waiting in queue
        /// </summary>
        public int? QueuedJobs { get; set; }
        
        /// <summary>
        /// Total number of jobs retained by printer
        /// </summary>
        public int? RetainedJobs { get; set; }
        
        /// <summary>
        /// Human-readable descriptive name with model information
        /// </summary>
        public string LongName { get; set; }
        
        /// <summary>
        /// Physical location path (e.g., "Technical Services/Room 308")
        /// </summary>
        public string Location { get; set; }
        
        /// <summary>
        /// Responsible contact (typically "Username/FirstName LastName/Email/Phone")
        /// </summary>
        public string Contact { get; set; }
        
        /// <summary>
        /// Organizational department administering the printer
        /// </summary>
        public string Department { get; set; }
        
        /// <summary>
        /// Indicates color printing capability
        /// </summary>
        public bool IsColor { get; set; }
        
        /// <summary>
        /// Indicates duplex (double-sided) printing support
        /// </summary>
        public bool IsDuplex { get; set; }
        
        /// <summary>
        /// Indicates stapling hardware availability
        /// </summary>
        public bool IsStaple { get; set; }
        
        /// <summary>
        /// Indicates user-controlled pull printing support
        /// </summary>
        public bool IsPullPrint { get; set; }
        
        /// <summary>
        /// Indicates PersonalQ support
        /// </summary>
        public bool IsPersonalQ { get; set; }
        
        /// <summary>
        /// Indicates mobile printing service compatibility
        /// </summary>
        public bool IsMobilePrint { get; set; }
        
        // Custom user properties (01-09)
        public bool UserProp01 { get; set; }
        public bool UserProp02 { get; set; }
        public bool UserProp03 { get; set; }
        public bool UserProp04 { get; set; }
        public bool UserProp05 { get; set; }
        public bool UserProp06 { get; set; }
        public bool UserProp07 { get; set; }
        public bool UserProp08 { get; set; }
        public bool UserProp09 { get; set; }
        
        /// <summary>
        /// Physical group/class code (e.g., "PR-109", "Training Room/Room 100")
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Generates deterministic ID based on IPP URL
        /// </summary>
        /// <returns>Current instance with ID populated</returns>
        public VpsxPrinter CalculateID()
        {
            // This returns the same instance so the call can be chained after an initializer.
            // IppUrl must be set first, or the encoding throws.
            this.Id = EncodeIppUrlToId(this.IppUrl); 
            return this; 
        }

        /// <summary>
        /// Generates deterministic ID based on IPP URL
        /// </summary>
        /// <param name="ippurl">Internet Printing Protocol URL (e.g., "ipps://cups.example.org:443/ipp/print/990D3F5E")</param>
        /// <returns>Static id string</returns>
        public static string EncodeIppUrlToId(string ippurl)
        {
            // The ID is a plain reversible encoding of the URL, not a hash. The same URL always
            // gives the same ID, and DecodeIppUrlFromId recovers it exactly. Standard base64 may
            // contain '+', '/' and '=', so the ID needs escaping when it is placed in a URL path
            // or query. A null URL makes GetBytes throw.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(ippurl));
        }

        /// <summary>
        /// Generates back IPP URL based on static ID
        /// </summary>
        /// <param name="id">Static id string</param>
        /// <returns>Value of IppUrl</returns>
        public static string DecodeIppUrlFromId(string id)
        {
            // This throws FormatException when the ID is not valid base64. Callers that take IDs
            // from requests need to handle that.
            return Encoding.UTF8.GetString(Convert.FromBase64String(id));
        }

        /// <summary>
        /// Accesses specific user property by index (1-9)
        /// </summary>
        /// <param name="index">Property index (1-9)</param>
        /// <returns>Boolean value of the requested property</returns>
        public bool IsUserProp(int index)
        {
            switch (index)
            {
                case 1: return this.UserProp01;
                case 2: return this.UserProp02;
                case 3: return this.UserProp03;
                case 4: return this.UserProp04;
                case 5: return this.UserProp05;
                case 6: return this.UserProp06;
                case 7: return this.UserProp07;
                case 8: return this.UserProp08;
                case 9: return this.UserProp09;
                // An index outside 1-9 does not throw. It falls back to UserProp01, so callers
                // cannot tell an invalid index from property 1.
                default: return this.UserProp01;
            }
        }

        /// <summary>
        /// Physical location of the printer in decimal coordinates (x, y)
        /// Defaults to out-of-bound values (-1, -1)
        /// </summary>
        public int MapX { get; set; } = -1;
        /// <summary>
        /// A value of -1 on either axis marks a printer that has not been placed on the floor map
        /// yet. Valid map positions are therefore expected to be zero or greater.
        /// </summary>
        public int MapY { get; set; } = -1;

        /// <summary>
        /// Flag indicating whether to connect to the printer
        /// </summary>
        public bool Connect { get; set; } = true;

        /// <summary>
        /// Operational status code representing printer physical state
        /// </summary>
        public TALMEVIO.VPSX.VpsxPrinterStatus? Status { get; set; } = TALMEVIO.VPSX.VpsxPrinterStatus.Error;
        
        /// <summary>
        /// Localized human-friendly version of printer status
        /// </summary>
        public string StatusString { get; set; } = "Loading...";
    };

    /// <summary>
    /// Represents a complete page of printer results from VPSX API
    /// </summary>
    public class VpsxPrinterPage
    {
        /// <summary>
        /// List of printers contained in this page
        /// </summary>
        public List<VpsxPrinter> Printers { get; } = new List<VpsxPrinter>();
        
        /// <summary>
        /// Pagination metadata including first/last item indices and count
        /// </summary>
        public VpsxPaginationInfo PaginationInfo { get; set; } = new VpsxPaginationInfo();
    };
};
