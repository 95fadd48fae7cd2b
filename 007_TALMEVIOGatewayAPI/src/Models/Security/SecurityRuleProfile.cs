/*
 * Per-rule profile of what a user sees and may change: which tabs are shown, auto release and its
 * job limit, queue and retain times, and the allowed scan destinations. Every property starts from
 * a constant in the nested Defaults class, and Defaults.Create builds a fresh profile from the
 * same constants. Update copies every setting from another profile. GetAllowedScanDestinations
 * turns the four scan flags into a set of destination names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Gateway.API.Models.Security;

namespace TALMEVIO.Gateway.API.Models.Security;

public class SecurityRuleProfile
{
    // tabs user is allowed to see
    public bool ShowSecurePrint { get; set; } = Defaults.TabsToShow.SecurePrint;
    public bool ShowDelegates { get; set; } = Defaults.TabsToShow.Delegates;
    public bool ShowSecureScan { get; set; } = Defaults.TabsToShow.SecureScan;
    public bool ShowAddressBook { get; set; } = Defaults.TabsToShow.AddressBook;
    public bool ShowAppIntegrations { get; set; } = Defaults.TabsToShow.AppIntegrations;

    // Automatic Release
    public bool ShowAutoReleaseJobs { get; set; } = Defaults.AutoReleaseJobs.Show;
    public bool IsAutoReleaseJobsEditable { get; set; } = Defaults.AutoReleaseJobs.IsEditable;
    public bool DefaultAutoReleaseJobs { get; set; } = Defaults.AutoReleaseJobs.Enabled;

    // Automatically Release Max Jobs
    public bool ShowAutoReleaseMaxJobs { get; set; } = Defaults.AutoReleaseMaxJobs.Show;
    public bool IsAutoReleaseMaxJobsEditable { get; set; } = Defaults.AutoReleaseMaxJobs.IsEditable;

    /// <summary>
    /// Each Range checks only its own value, from 1 up to 9999 for validation, so the order of Min,
    /// Default and Max is not enforced here.
    /// </summary>
    [Range(Defaults.AutoReleaseMaxJobs.MinValue, 9999)]
    public int DefaultAutoReleaseMaxJobs { get; set; } = Defaults.AutoReleaseMaxJobs.DefaultValue;

    [Range(Defaults.AutoReleaseMaxJobs.MinValue, 9999)]
    public int MinAutoReleaseMaxJobs { get; set; } = Defaults.AutoReleaseMaxJobs.MinValue;

    [Range(Defaults.AutoReleaseMaxJobs.MinValue, 9999)]
    public int MaxAutoReleaseMaxJobs { get; set; } = Defaults.AutoReleaseMaxJobs.MaxValue;

    // Job Queue Time
    public bool ShowQueueTime { get; set; } = Defaults.QueueTime.Show;
    public bool IsQueueTimeEditable { get; set; } = Defaults.QueueTime.IsEditable;

    /// <summary>
    /// Validation accepts 0 through 9999 for the queue times, while the defaults are 82 with bounds
    /// of 1 and 720.
    /// </summary>
    [Range(0, 9999)]
    public int DefaultQueueTime { get; set; } = Defaults.QueueTime.DefaultValue;

    [Range(0, 9999)]
    public int MinQueueTime { get; set; } = Defaults.QueueTime.MinValue;

    [Range(0, 9999)]
    public int MaxQueueTime { get; set; } = Defaults.QueueTime.MaxValue;

    // Default retain time
    public bool ShowRetainTime { get; set; } = Defaults.RetainTime.Show;
    public bool IsRetainTimeEditable { get; set; } = Defaults.RetainTime.IsEditable;

    /// <summary>
    /// The validation floor is RetainTime.MinValue, which is 0. The default of 34 sits within the
    /// default bounds of 0 to 168.
    /// </summary>
    [Range(Defaults.RetainTime.MinValue, 9999)]
    public int DefaultRetainTime { get; set; } = Defaults.RetainTime.DefaultValue;

    [Range(Defaults.RetainTime.MinValue, 9999)]
    public int MinRetainTime { get; set; } = Defaults.RetainTime.MinValue;

    [Range(Defaults.RetainTime.MinValue, 9999)]
    public int MaxRetainTime { get; set; } = Defaults.RetainTime.MaxValue;

    // Secure scan destinations
    public string DefaultScanDestination { get; set; } = Defaults.ScanDestinations.DefaultValue;
    public bool IsScanToEmailAllowed { get; set; } = Defaults.ScanDestinations.IsEmailAllowed;
    public bool IsScanToFaxAllowed { get; set; } = Defaults.ScanDestinations.IsFaxAllowed;
    public bool IsScanToFolderAllowed { get; set; } = Defaults.ScanDestinations.IsFolderAllowed;
    public bool IsScanToBoxAllowed { get; set; } = Defaults.ScanDestinations.IsBoxAllowed;

    /// <summary>
    /// Builds a new set on each call, so changing it does not touch the profile. With the defaults
    /// it holds email, fax and folder but not box.
    /// </summary>
    public HashSet<string> GetAllowedScanDestinations()
    {
        HashSet<string> allowed = new();
        if (IsScanToEmailAllowed) allowed.Add("email");
        if (IsScanToFaxAllowed) allowed.Add("fax");
        if (IsScanToFolderAllowed) allowed.Add("folder");
        if (IsScanToBoxAllowed) allowed.Add("box");
        return allowed;
    }

    /// <summary>
    /// A null source leaves this profile unchanged. Otherwise every setting is overwritten,
    /// including the Show flags and the min and max bounds, with no range check.
    /// </summary>
    public void Update(SecurityRuleProfile other)
    {
        if (other == null)
            return;

        // The assignments follow the property list group by group, so a new property needs a line
        // here as well as in Create.
        ShowSecurePrint = other.ShowSecurePrint;
        ShowDelegates = other.ShowDelegates;
        ShowSecureScan = other.ShowSecureScan;
        ShowAddressBook = other.ShowAddressBook;
        ShowAppIntegrations = other.ShowAppIntegrations;

        ShowAutoReleaseJobs = other.ShowAutoReleaseJobs;
        IsAutoReleaseJobsEditable = other.IsAutoReleaseJobsEditable;
        DefaultAutoReleaseJobs = other.DefaultAutoReleaseJobs;

        ShowAutoReleaseMaxJobs = other.ShowAutoReleaseMaxJobs;
        IsAutoReleaseMaxJobsEditable = other.IsAutoReleaseMaxJobsEditable;
        DefaultAutoReleaseMaxJobs = other.DefaultAutoReleaseMaxJobs;
        MinAutoReleaseMaxJobs = other.MinAutoReleaseMaxJobs;
        MaxAutoReleaseMaxJobs = other.MaxAutoReleaseMaxJobs;

        ShowQueueTime = other.ShowQueueTime;
        IsQueueTimeEditable = other.IsQueueTimeEditable;
        DefaultQueueTime = other.DefaultQueueTime;
        MinQueueTime = other.MinQueueTime;
        MaxQueueTime = other.MaxQueueTime;

        ShowRetainTime = other.ShowRetainTime;
        IsRetainTimeEditable  = other.IsRetainTimeEditable;
        DefaultRetainTime = other.DefaultRetainTime;
        MinRetainTime = other.MinRetainTime;
        MaxRetainTime = other.MaxRetainTime;

        DefaultScanDestination = other.DefaultScanDestination;
        IsScanToEmailAllowed = other.IsScanToEmailAllowed;
        IsScanToFaxAllowed = other.IsScanToFaxAllowed;
        IsScanToFolderAllowed = other.IsScanToFolderAllowed;
        IsScanToBoxAllowed = other.IsScanToBoxAllowed;
    }

    /// <summary>
    /// These constants serve both as the property initializers and as the values used by Create, so
    /// a new SecurityRuleProfile and Defaults.Create() start with equal settings.
    /// </summary>
    public static class Defaults
    {
        /// <summary>
        /// Create leaves the Show flags for auto release, max jobs, queue time and retain time to
        /// the property initializers, which use the same defaults.
        /// </summary>
        public static SecurityRuleProfile Create()
        {
            // Basically copy all the defaults
            return new SecurityRuleProfile
            {
                ShowSecurePrint = TabsToShow.SecurePrint,
                ShowDelegates = TabsToShow.Delegates,
                ShowSecureScan = TabsToShow.SecureScan,
                ShowAddressBook = TabsToShow.AddressBook,
                ShowAppIntegrations = TabsToShow.AppIntegrations,

                IsAutoReleaseJobsEditable = AutoReleaseJobs.IsEditable,
                DefaultAutoReleaseJobs = AutoReleaseJobs.Enabled,

                IsAutoReleaseMaxJobsEditable = AutoReleaseMaxJobs.IsEditable,
                DefaultAutoReleaseMaxJobs = AutoReleaseMaxJobs.DefaultValue,
                MinAutoReleaseMaxJobs = AutoReleaseMaxJobs.MinValue,
                MaxAutoReleaseMaxJobs = AutoReleaseMaxJobs.MaxValue,

                IsQueueTimeEditable = QueueTime.IsEditable,
                DefaultQueueTime = QueueTime.DefaultValue,
                MinQueueTime = QueueTime.MinValue,
                MaxQueueTime = QueueTime.MaxValue,

                IsRetainTimeEditable = RetainTime.IsEditable,
                DefaultRetainTime = RetainTime.DefaultValue,
                MinRetainTime = RetainTime.MinValue,
                MaxRetainTime = RetainTime.MaxValue,

                DefaultScanDestination = ScanDestinations.DefaultValue,
                IsScanToEmailAllowed = ScanDestinations.IsEmailAllowed,
                IsScanToFaxAllowed = ScanDestinations.IsFaxAllowed,
                IsScanToFolderAllowed = ScanDestinations.IsFolderAllowed,
                IsScanToBoxAllowed = ScanDestinations.IsBoxAllowed
            };
        }

        public static class TabsToShow
        {
            /// <summary>
            /// All five tabs are shown by default.
            /// </summary>
            public const bool SecurePrint = true;
            public const bool Delegates = true;
            public const bool SecureScan = true;
            public const bool AddressBook = true;
            public const bool AppIntegrations = true;
        }

        public static class AutoReleaseJobs
        {
            public const bool Show = true;
            public const bool IsEditable = true;
            /// <summary>
            /// Auto release is shown and editable but turned off by default.
            /// </summary>
            public const bool Enabled = false;
        }

        public static class AutoReleaseMaxJobs
        {
            public const bool Show = true;
            public const bool IsEditable = true;
            public const int DefaultValue = 1;
            public const int MinValue = 1;
            public const int MaxValue = 100;
        }

        public static class QueueTime
        {
            public const bool Show = true;
            public const bool IsEditable = true;
            public const int DefaultValue = 82;
            public const int MinValue = 1;
            public const int MaxValue = 720;
        }

        public static class RetainTime
        {
            /// <summary>
            /// Retain time is the only group that is hidden and locked by default.
            /// </summary>
            public const bool Show = false;
            public const bool IsEditable = false;
            public const int DefaultValue = 34;
            public const int MinValue = 0;
            public const int MaxValue = 168;
        }

        public static class ScanDestinations
        {
            public const string DefaultValue = "email";
            public const bool IsEmailAllowed = true;
            public const bool IsFaxAllowed = true;
            public const bool IsFolderAllowed = true;
            /// <summary>
            /// Box is the only scan destination disallowed by default.
            /// </summary>
            public const bool IsBoxAllowed = false;
        }
    }
}
