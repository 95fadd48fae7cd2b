using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.Generic
{
    /// <summary>
    /// Paging parameters of a list query: how many items to return and from which offset. Unset
    /// values are left out of the query.
    /// </summary>
    public class PagingInfo
    {
        /// <summary>
        /// Maximum number of items to return.
        /// </summary>
        public int? ArrayMax { get; set; }

        /// <summary>
        /// Offset of the first item to return.
        /// </summary>
        public int? Scroll { get; set; }

        /// <summary>
        /// Virtual, so subclasses add their filters after these parameters.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<string, string>> ToQueryParams()
        {
            if (ArrayMax != null)
                yield return new KeyValuePair<string, string>(nameof(ArrayMax), ArrayMax.Value.ToString());

            if (Scroll != null)
                yield return new KeyValuePair<string, string>(nameof(Scroll), Scroll.Value.ToString());
        }
    }
}
