/*
 * Maps a printer, identified by address or UNC path, to a named printer and VPSID with an IPP URL.
 * It includes a deletion flag. The filter class carries optional strings for the same lookup
 * fields.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TALMEVIO.Migration.WebApi.Models.Deployment
{
    public class VpsxPrinterMapping
    {
        public long Id { get; set; }
        public string VpsxPrinterName { get; set; }
        public string VPSID { get; set; }
        public string VpsxIppUrl { get; set; }

        [CaseInsensitive]
        public string UncPath { get; set; }

        [CaseInsensitive]
        public string Address { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Uses Address, or UncPath when Address is null. For example, Address null, UncPath
        /// "\\srv\p1", VpsxPrinterName "Q1" and VPSID "V1" give "\\srv\p1 =&gt; Q1@V1".
        /// </summary>
        public override string ToString() => $"{Address ?? UncPath} => {VpsxPrinterName}@{VPSID}";
    }

    public class VpsxPrinterMappingFilter
    {
        public string VpsxIppUrl { get; set; }

        public string VpsxPrinterName { get; set; }

        public string Address { get; set; }

        public string UncPath { get; set; }
    }
}
