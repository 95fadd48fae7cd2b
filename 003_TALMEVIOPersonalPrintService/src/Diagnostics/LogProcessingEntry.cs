/*
 * Plain settable record pairing a log path and section with a default directory, default name and
 * extra log names.
 */
namespace TALMEVIO.PersonalPrint.Service.Diagnostics
{
    class LogProcessingEntry
    {
        public string Path { get; set; }
        public string Section { get; set; }
        
        public string DirDefault { get; set; }
        
        public string NameDefault { get; set; }
        
        public string[] AdditionalLogNames { get; set; }
    }
}
