using System;
using TALMEVIO.Cups.Flags;

namespace TALMEVIO.Cups.Models
{
   public class CupsJob
   {
      public int Id { get; set; }
      public string DestinationName { get; set; } = string.Empty;
      public string? Title { get; set; }
      public string? User { get; set; }
      public long Size { get; set; }
      public IppJobState IppJobState { get; set; }
      public DateTimeOffset? CreationTime { get; set; }
   }
}
