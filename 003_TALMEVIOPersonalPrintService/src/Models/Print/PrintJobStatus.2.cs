/*
 * Print job states with fixed numeric values from 0 to 14, so stored or exchanged numbers always
 * map to the same names; Unknown is 0.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    public enum PrintJobStatus
    {
        Unknown = 0,
        Paused = 1,
        Error = 2,
        Deleting = 3,
        Spooling = 4,
        Printing = 5,
        Offline = 6,
        PaperOut = 7,
        Printed = 8,
        Deleted = 9,
        BlockedDeviceQueue = 10,
        UserIntervention = 11,
        Restart = 12,
        Complete = 13,
        Retained = 14
    }
}
