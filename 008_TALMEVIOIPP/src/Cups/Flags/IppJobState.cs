namespace TALMEVIO.Cups.Flags
{
   /// <summary>
   /// The IPP "job-state" values (RFC 8011, 5.3.7).
   /// </summary>
   public enum IppJobState
   {
      Pending = 3,
      Held = 4,
      Processing = 5,
      Stopped = 6,
      Canceled = 7,
      Aborted = 8,
      Completed = 9
   }
}
