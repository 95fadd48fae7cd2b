/*
 * Result codes for adding a printer: Ok is zero, and Unknown is 999, the highest code.
 */
namespace TALMEVIO.VPSX.PDM
{
    public enum AddPrinterResult : int
    {
        Ok = 0,
        ServiceNotAvailable = 1,
        InvalidArguments = 2,
        WinApiOrOtherError = 3,
        RequestMonitoringTimedOut = 4,
        RequestFailed = 5,
        DrvAddPrtNotFound = 900,
        InvalidIppUrl = 901,
        Unknown = 999
    };
}
