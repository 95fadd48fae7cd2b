using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.Generic
{
    /// <summary>
    /// One page of a paged list, with the position of the page in the whole list.
    /// </summary>
    public class Page<T>
    {
        /// <summary>
        /// The items on this page.
        /// </summary>
        public List<T> Items { get; set; } = new List<T>();

        /// <summary>
        /// Index of the first item on this page.
        /// </summary>
        public int? FirstItem { get; set; }

        /// <summary>
        /// Index of the last item on this page.
        /// </summary>
        public int? LastItem { get; set; }

        /// <summary>
        /// Number of items in the whole list.
        /// </summary>
        public int? ItemCount { get; set; }
    }
}
