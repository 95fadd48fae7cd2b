using System.ComponentModel.DataAnnotations;

using System.Collections.Generic;
using System.Globalization;

namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    /// <summary>
    /// Defines the query string parameters for the request to download the Windows Registry Files (.reg)
    /// </summary>
    public class WindowsPrinterInstallOptions : WindowsPlatformInfo
    {
        /// <summary>
        /// These are the only two values IsInstallTypeValid accepts; the comparison is ordinal and
        /// case-sensitive, so "New" fails.
        /// </summary>
        public const string InstallTypeNew = "new";
        public const string InstallTypeUpdate = "update";

        public int Lcid { get; set; } = CultureInfo.CurrentCulture.LCID;

        /// <summary>
        /// Gets or sets the print server to add to the printer information.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Gets or sets the print client version
        /// </summary>
        public int ClientVersion { get; set; }

        /// <summary>
        /// Gets or sets the type of printer reg entry (new or update) for updating existing queues or adding new queues
        /// </summary>
        [InstallType]
        public string InstallType { get; set; } = InstallTypeNew;

        /// <summary>
        /// Converts the object to an IEnumerable of type key value pair
        /// </summary>
        /// <returns>An iterator over the object's keys and values</returns>
        public override IEnumerable<KeyValuePair<string, string>> ToQueryParams()
        {
            foreach (var kvp in base.ToQueryParams())
            {
                yield return kvp;
            }

            if (!string.IsNullOrEmpty(Server))
            {
                yield return new KeyValuePair<string, string>("Server", Server);
            }

            // A ClientVersion of 0 counts as unset and is left out, so version 0 can never be
            // sent.
            if (ClientVersion != default)
            {
                yield return new KeyValuePair<string, string>("ClientVersion", ClientVersion.ToString());
            }

            yield return new KeyValuePair<string, string>("Lcid", Lcid.ToString());

            // Defaults to "new"; it is only omitted when a caller clears it to null or empty.
            if (!string.IsNullOrEmpty(InstallType))
            {
                yield return new KeyValuePair<string, string>("InstallType", InstallType);
            }
        }

        public static bool IsInstallTypeValid(string installType)
        {
            if (installType == InstallTypeNew || installType == InstallTypeUpdate)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Validation attribute for WindowsPrinterInstallOptions.InstallType
    /// </summary>
    public class InstallTypeAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            // Non-string values, including null, pass here; requiring a value is left to other
            // attributes.
            if (value is not string installType)
            {
                return true;
            }

            // An empty string passes as well; only non-empty strings are checked against the
            // allowed values.
            if (string.IsNullOrEmpty(installType))
            {
                return true;
            }

            return WindowsPrinterInstallOptions.IsInstallTypeValid(installType);
        }
    }
}
