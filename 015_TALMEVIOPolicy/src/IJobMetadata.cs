using System;
using System.Collections.Generic;
using TALMEVIO.Util.Validation;
using TALMEVIO.PDL;

namespace TALMEVIO.Policy
{
    /// <summary>
    /// A print job's metadata.  This is important information we collect so we can determine
    /// whether we should enforce any options on the job, and if so what options should be enforced
    /// </summary>
    public interface IJobMetadata
    {
        /// <summary>
        /// Comment associated with the job.  This will be displayed to the user in 
        /// Popup/Balloons and Web-Browser
        /// </summary>
        string Comment
        {
            // Shown to the user, so it should hold only text that is fit to display.
            get;
            set;
        }

        /// <summary>
        /// Number of copies
        /// </summary>
        int Copies
        {
            // JobCosts multiplies this by Pages to get the impression count, so zero makes both
            // the paper and consumable costs zero.
            get;
            set;
        }

        /// <summary>
        /// The PDL data type (e.g. XPS, VPS)
        /// </summary>
        string DataType
        {
            get;
            set;
        }

        /// <summary>
        /// Day of week this print job was sent
        /// </summary>
        DayOfWeekFlag DayOfWeek
        {
            get;
            set;
        }

        /// <summary>
        /// The printed document name
        /// </summary>
        string Document
        {
            get;
            set;
        }

        /// <summary>
        /// The user that sent the job, including their domain
        /// </summary>
        string DomainUser
        {
            get;
            set;
        }

        /// <summary>
        /// The target printer driver name
        /// </summary>
        string Driver
        {
            // JobCosts looks up the consumable rates for the printer type by this value, so a
            // driver name with no matching profile entry stops cost calculation.
            get;
            set;
        }

        /// <summary>
        /// File's size in bytes
        /// </summary>
        long FileSize
        {
            get;
            set;
        }

        /// <summary>
        /// Whether the job is a color job
        /// </summary>
        bool IsColor
        {
            // JobCosts treats false as the job already being monochrome, and a cost request cannot
            // switch it back to colour.
            get;
            set;
        }

        /// <summary>
        /// Whethe rthe job is set to be doubleside printed
        /// </summary>
        bool IsDuplex
        {
            // When true, JobCosts always prices the job as duplex, whatever options are requested.
            get;
            set;
        }

        /// <summary>
        /// Whether the job is set to use economode draft mode
        /// </summary>
        bool IsEconomode
        {
            // When true, JobCosts always prices impressions at the draft rate.
            get;
            set;
        }

        /// <summary>
        /// The location of the user
        /// </summary>
        String Location
        {
            get;
            set;
        }

        /// <summary>
        /// The OS printer name of the printer
        /// </summary>
        [OSPrinterName]
        string OSPrinterName
        {
            get;
            set;
        }

        /// <summary>
        /// Number of pages in the job
        /// </summary>
        int Pages
        {
            // Used together with Copies in cost calculation; JobCosts copies this value when it is
            // built, so later changes do not affect a JobCosts object that already exists.
            get;
            set;
        }

        /// <summary>
        /// Paper size type as known by the current Driver Finisher. Could differ from other Print Drivers
        /// </summary>
        string PaperSize
        {
            // JobCosts looks up the paper rate and consumable multiplier for this value. The name
            // depends on the driver, so the same physical size may need separate profile entries.
            get;
            set;
        }

        /// <summary>
        /// The VPSX printer name of the printer
        /// </summary>
        [VpsxPrinterName]
        String PrinterName
        {
            get;
            set;
        }

        /// <summary>
        /// Time of day as an int
        /// </summary>
        int TimeOfDay
        {
            get;
            set;
        }

        /// <summary>
        /// How many total pages the entire thing will translate to, so if Duplexed, divide pages in half. But if TwoSheetPerPage is on them multiple the pages accordingly.
        /// </summary>
        Int32 TotalPages
        {
            get;
            set;
        }

        /// <summary>
        /// The calling user's user groups
        /// </summary>
        List<String> UserGroups
        {
            // Can be filled through IGroupMembershipProvider.GetUserGroupMembership for this job.
            get;
            set;
        }

        /// <summary>
        /// The user's username  without domain included
        /// </summary>
        string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// Uniquely identifying user principal
        /// </summary>
        string UserPrincipal
        {
            get;
            set;
        }

        /// <summary>
        /// The type of PDL this is
        /// </summary>
        PDLType PDLType
        {
            get;
            set;
        }
    }
}
