using System;

namespace TALMEVIO.PersonalPrint.Service.Security
{
    /// <summary>
    /// Defines what type of action the user is or was attempting to do to determine request login type.
    /// </summary>
    [Flags]
    public enum ActionRequiringRemoteAuth
    {
        /// <summary>
        /// Bit flags; composite members are unions of the single-bit members and must be kept in
        /// step with them.
        /// </summary>
        None = 0,
        PrintToPersonalQ = 1,
        PrintToServer = 2,
        /// <summary>
        /// PrintToPersonalQ | PrintToServer (1 + 2 = 3).
        /// </summary>
        AnyPrintToServer = 3,
        DirectPrint = 4,
        /// <summary>
        /// PrintToPersonalQ | PrintToServer | DirectPrint (1 + 2 + 4 = 7); bit value 8 is unused.
        /// </summary>
        AnyPrint = 7,
        ServerXQuery = 16,
        VpsxIppQuery = 32,
        VpsxIppAction = 64,
        /// <summary>
        /// VpsxIppQuery | VpsxIppAction (32 + 64 = 96).
        /// </summary>
        AnyVpsxIpp = 96,
        DashboardAccess = 65536,
        /// <summary>
        /// 2^27 - 1, every bit from 0 to 26, so it includes DashboardAccess (bit 16) and any new
        /// flag below bit 27.
        /// </summary>
        Any = 134217727,
    }
}
