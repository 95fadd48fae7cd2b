using TALMEVIO.Migration.WebApi.Models.Metadata;
using System.Collections.Generic;

namespace TALMEVIO.Migration.WebApi.Models
{
    /// <summary>
    /// Common API response for all service functions that allows a single object to be returned, possibly containing an error message,
    /// for the rest of the service functions to return.
    /// </summary>
    /// <typeparam name="TResult">The type of value being returned in the common response.</typeparam>
    public class CommonApiResponse<TResult>
    {
        /// <summary>
        /// Gets or sets the API version of the service that sent this response.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the error code, or null if there was no error.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the error message, or null if there was no error.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the validation errors. These validation errors can be generated from annotations from the backend code, or from the fluent API backend validation object.
        /// </summary>
        public IList<KeyValuePair<string, IList<string>>> ValidationErrors { get; set; }

        /// <summary>
        /// Gets or sets the result ot the operation requested by the client, or null if an error occured or the function did not successfully complete.
        /// </summary>
        public TResult Result { get; set; }

        /// <summary>
        /// Gets or sets the array slice that is used to implement paging on large query results.  ArraySlice.Total provides the complete list of records without paging.
        /// </summary>
        public ArraySlice ArraySlice { get; set; }


        /// <summary>
        /// The current status of the system inventory.
        /// </summary>
        public InventoryStatistics InventoryStats { get; set; }

    }
}
