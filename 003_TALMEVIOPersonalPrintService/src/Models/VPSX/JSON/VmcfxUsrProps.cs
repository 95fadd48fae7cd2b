namespace TALMEVIO.PersonalPrint.Service.Models.VPSX.JSON
{
    /// <summary>
    /// The nine custom printer properties defined on the print server (VMCFX user properties file).
    /// </summary>
    public class VmcfxUsrProps
    {
        public VmcfxUsrProp? UserProperty1 { get; set; }
        public VmcfxUsrProp? UserProperty2 { get; set; }
        public VmcfxUsrProp? UserProperty3 { get; set; }
        public VmcfxUsrProp? UserProperty4 { get; set; }
        public VmcfxUsrProp? UserProperty5 { get; set; }
        public VmcfxUsrProp? UserProperty6 { get; set; }
        public VmcfxUsrProp? UserProperty7 { get; set; }
        public VmcfxUsrProp? UserProperty8 { get; set; }
        public VmcfxUsrProp? UserProperty9 { get; set; }
    }
}
