using System.ComponentModel.DataAnnotations;

using System.Collections.Generic;
using System.Globalization;

namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    /// <summary>
    /// A class that defines the query string parameters for a request to download the Windows print driver.
    /// </summary>
    public class WindowsDriverDownloadOptions : WindowsPlatformInfo
    {
        /// <summary>
        /// Defaults to the current culture's LCID on the gateway when the object is built, not the
        /// client's; for example en-US gives 1033 unless the caller sets it.
        /// </summary>
        public int Lcid { get; set; } = CultureInfo.CurrentCulture.LCID;

        /// <summary>
        /// Gets or sets the print server to add to the print driver information.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Converts the object to an IEnumerable of type key value pair
        /// </summary>
        /// <returns>An iterator over the object's keys and values</returns>
        public override IEnumerable<KeyValuePair<string, string>> ToQueryParams()
        {
            // Base parameters are yielded first, so Server and Lcid always follow the platform
            // fields.
            foreach (var kvp in base.ToQueryParams())
            {
                yield return kvp;
            }

            if (!string.IsNullOrEmpty(Server))
            {
                yield return new KeyValuePair<string, string>("Server", Server);
            }

            // Lcid is always sent, even when left at its default.
            yield return new KeyValuePair<string, string>("Lcid", Lcid.ToString());
        }
    }
}
