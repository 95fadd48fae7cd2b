using System.Collections.Generic;

namespace TALMEVIO.Cups.Models
{
   public class CupsDestination
   {
      public string Name { get; set; } = string.Empty;

      /// <summary>
      /// Null for the destination itself; set for a user-defined instance of it.
      /// </summary>
      public string? Instance { get; set; }

      public bool IsDefault { get; set; }

      /// <summary>
      /// The destination's options as CUPS reports them (device-uri, printer-info, printer-location, ...).
      /// </summary>
      public IDictionary<string, string> Options { get; set; } = new Dictionary<string, string>();
   }
}
