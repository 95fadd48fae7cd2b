using System;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.Security
{
    /// <summary>
    /// Enumeration of security authorization rights applicable to print server object type authorization rules.
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<PrintServerAuthority>))]
    public enum PrintServerAuthority : uint
    {
        /// <summary>
        /// no rights
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Display print server.
        /// </summary>
        /// <remarks>
        /// This corresponds to "Print server rights"->"Print server View". 
        /// This also corresponds to the legacy BitServerDisplay.
        /// </remarks>
        Display = 0x00000001,

        /// <summary>
        /// Right to administer the print server.
        /// </summary>
        /// <remarks>
        /// This corresponds to "Print server rights"->"Print server Administer". 
        /// This also corresponds to legacy BitServerAdmin.
        /// </remarks>
        Admin = 0x00000002,

        /// <summary>
        /// right to delete printer drivers
        /// </summary>
        /// <remarks>
        /// This corresponds to "Print server rights"->"Print server Delete printer drivers". 
        /// This also corresponds to legacy BitVPSDriveDelete.
        /// </remarks>
        DriverDelete = 0x00000004,

        /// <summary>
        /// right to use encryption
        /// </summary>
        /// <remarks>
        /// This corresponds to GatewayAuthority::SecurityEncrypt.
        /// This also corresponds to legacy BitServerEncrypt.
        /// </remarks>
        ServerEncrypt = 0x00000008,

        /// <summary>
        /// Right to view the print server log
        /// </summary>
        /// <remarks>
        /// This corresponds to GatewayAuthority::SecurityLog.
        /// This also corresponds to legacy BitServerViewLog.
        /// </remarks>
        ViewLog = 0x00000010
    }

    /// <summary>
    /// Enumeration of security authorization rights applicable to printer object type authorization rules.
    /// </summary>
    [Flags, JsonConverter(typeof(EnumHexStringConverter<PrinterAuthority>))]
    public enum PrinterAuthority : uint
    {
        /// <summary>
        /// No right.
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Right to display information about printer.
        /// </summary>
        Display = 0x00000001,

        /// <summary>
        /// Right to start a print queue.
        /// </summary>
        Start = 0x00000002,

        /// <summary>
        /// Right to stop a print queue.
        /// </summary>
        Stop = 0x00000004,

        /// <summary>
        /// Right to cancel a print queue.
        /// </summary>
        Cancel = 0x00000008,

        /// <summary>
        /// Right to activate a printer.
        /// </summary>
        Activate = 0x00000010,

        /// <summary>
        /// Right to inactivate a printer.
        /// </summary>
        Inactivate = 0x00000020,

        /// <summary>
        /// Right to reactivate a printer.
        /// </summary>
        Reactivate = 0x00000040,

        /// <summary>
        /// Right to select objects
        /// </summary>
        Select = 0x00000080,

        /// <summary>
        /// Right to purge printers
        /// </summary>
        Purge = 0x00000100,

        /// <summary>
        /// This right is not implemented.
        /// </summary>
        /// <remarks>
        /// This corresponds to "printer rights"->"printer browse"->"printer browse
        /// This bit is not implemented in Prism Server, users may always browse the list of
        /// printers.
        /// </remarks>
        Browse = 0x00000200,

        /// <summary>
        /// This right is currently not used.
        /// </summary>
        /// <remarks>
        /// This corresponds to "printer rights"->"printer edit"->"printer edit". This bit 
        /// would apply to in-place edits of printer properties, however this is not a 
        /// practical right to implement.  On legacy servers, this bit exceeded the range
        /// of the other bitfields and did not get stored in the database.   Thus, that 
        /// functionality is not available for legacy-created permissions.
        /// </remarks>
        Modify = 0x00000400,

        /// <summary>
        /// Right to hold or release a print job
        /// </summary>
        HoldRelease = 0x00000800,

        /// <summary>
        /// Right to reroute a print job
        /// </summary>
        Reroute = 0x00001000,

        /// <summary>
        /// Right to divert a print job
        /// </summary>
        Divert = 0x00002000,

        /// <summary>
        /// The user is allowed to see all the printers on the server, not just the ones that 
        /// they have rights to see.  
        /// </summary>
        /// <remarks>
        /// This bit corresponds to the GatewayAuthority::ShowAll and legacy BitShowAll.
        /// </remarks>
        ShowAll = 0x00004000,

        /// <summary>
        /// This right is not implemented.
        /// </summary>
        /// <remarks>
        /// This corresponds to "printer rights"->"printer details"->"details". Prism Server
        /// does not implement this flag; Prism Server shard printers are created and deleted
        /// globally on each Gateway and cannot be restricted to just a limited set of users.
        /// </remarks>
        AllDetails = 0x00008000,

        /// <summary>
        /// The user is allowed to see all jobs on the server, not just ther ones that they 
        /// have rights to see.
        /// </summary>
        /// <remarks>
        /// This bit corresponds to the 
        /// ServerAdmin flag and legacy BitJobsAllUserJobs.
        /// </remarks>
        AllJobs = 0x00010000,

        /// <summary>
        /// Rght to copy print jobs.
        /// </summary>
        Copy = 0x00020000,

        /// <summary>
        /// Right to connect to a printer.
        /// </summary>
        Connect = 0x00040000,

        /// <summary>
        /// Right to upload printer drivers.
        /// </summary>
        Upload = 0x00080000,

        /// <summary>
        /// Right to deploy printers.
        /// </summary>
        Deploy = 0x00100000,

        /// <summary>
        /// VSPA Specifc: Right to Print on my behalf to other printers
        /// </summary>
        BrowseOther = 0x00200000,

        /// <summary>
        /// Right to administer print servers and print policies.
        /// </summary>
        Admin = 0x80000000
    }
}
