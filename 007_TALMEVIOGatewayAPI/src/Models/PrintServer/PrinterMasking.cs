/*
 * Collects printer search filters plus inherited paging and turns them into query-string pairs
 * named after the properties. ToQueryParams sends the paging pairs first, then each filter only
 * when it is set: strings when not null or empty, integers when not zero.
 */
using TALMEVIO.Gateway.API.Models.Generic;
using TALMEVIO.Util.Validation;


namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    public class PrinterMasking : PagingInfo
    {
        public string? User { get; set; }
        public string? Server { get; set; }
        [VpsxPrinterName]
        public string? PrtName { get; set; }
        public string? PrtLongName { get; set; }
        public string? SystemId { get; set; }
        public int Order { get; set; }
        public string? NameMask { get; set; }
        public string? SystemMask { get; set; }
        public string? GroupMask { get; set; }
        public int StatusMask { get; set; }
        public int DeviceMask { get; set; }
        public int DeviceProperties { get; set; }
        public string? Find { get; set; }
        public string? Location { get; set; }

        /// <summary>
        /// Being an iterator, it reads the properties only when the result is enumerated, so the
        /// values present at that moment are the ones sent.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, string>> ToQueryParams()
        {
            IEnumerable<KeyValuePair<string, string>> paramters = base.ToQueryParams();
            foreach (KeyValuePair<string, string> parameter in paramters)
                yield return parameter;

            // Keys come from nameof, so renaming a property changes the query key it produces.
            if (!string.IsNullOrEmpty(User))
                yield return new KeyValuePair<string, string>(nameof(User), User);
            if (!string.IsNullOrEmpty(Server))
                yield return new KeyValuePair<string, string>(nameof(Server), Server);
            if (!string.IsNullOrEmpty(PrtName))
                yield return new KeyValuePair<string, string>(nameof(PrtName), PrtName);
            if (!string.IsNullOrEmpty(PrtLongName))
                yield return new KeyValuePair<string, string>(nameof(PrtLongName), PrtLongName);
            if (!string.IsNullOrEmpty(SystemId))
                yield return new KeyValuePair<string, string>(nameof(SystemId), SystemId);
            // A zero Order, StatusMask, DeviceMask or DeviceProperties is skipped, so zero cannot
            // be sent explicitly; for example Order 2 with StatusMask 0 adds only Order=2.
            if (Order != 0)
                yield return new KeyValuePair<string, string>(nameof(Order), Order.ToString());
            if (!string.IsNullOrEmpty(NameMask))
                yield return new KeyValuePair<string, string>(nameof(NameMask), NameMask);
            if (!string.IsNullOrEmpty(SystemMask))
                yield return new KeyValuePair<string, string>(nameof(SystemMask), SystemMask);
            if (!string.IsNullOrEmpty(GroupMask))
                yield return new KeyValuePair<string, string>(nameof(GroupMask), GroupMask);
            // Negative masks are still sent, since only zero is skipped; for example StatusMask -1
            // yields StatusMask=-1.
            if (StatusMask != 0)
                yield return new KeyValuePair<string, string>(nameof(StatusMask), StatusMask.ToString());
            if (DeviceMask != 0)
                yield return new KeyValuePair<string, string>(nameof(DeviceMask), DeviceMask.ToString());
            if (DeviceProperties != 0)
                yield return new KeyValuePair<string, string>(nameof(DeviceProperties), DeviceProperties.ToString());
            if (!string.IsNullOrEmpty(Find))
                yield return new KeyValuePair<string, string>(nameof(Find), Find);
            // Location is the last pair, so it follows the inherited paging pairs and all other
            // filters.
            if(!string.IsNullOrEmpty(Location))
                yield return new KeyValuePair<string, string>(nameof(Location), Location);
        }
    }
}
