namespace TALMEVIO.PersonalPrint.Service.Models.VPSX.JSON
{
    /// <summary>
    /// One custom printer property: whether it is in use, its icon and its label per language.
    /// Names follow the print server's JSON.
    /// </summary>
    public class VmcfxUsrProp
    {
        public bool active { get; set; }
        public string? icon { get; set; }
        public string? enUS { get; set; }
        public string? enGB { get; set; }
        public string? de { get; set; }
        public string? ja { get; set; }
        public string? ru { get; set; }
        public string? ko { get; set; }
        public string? it { get; set; }
        public string? fr { get; set; }
        public string? es { get; set; }
        public string? zhHant { get; set; }
        public string? zhHans { get; set; }
    }
}
