namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    /// <summary>
    /// Request to shut user services down: those of the listed sessions, or all when none is listed.
    /// </summary>
    public class Shutdown
    {
        public List<string>? Sessions { get; set; }
    }
}
