/*
 * Converts models in both directions between the gateway API and this service's own printer,
 * location, profile and directory-user models. Every converter is a null-propagating extension
 * method: null in gives null out, and a non-null input yields a newly built target object. The
 * whole-profile converters call the converters for each section, and the collection converters
 * call the per-item converter through Select. Delegate entries go out as
 * DirectorGatewayDelegateEntry objects built from the director-side delegate. A type check turns
 * them back through ToDirector on the return trip. The two WithoutLimits methods change and return
 * the object passed in rather than building a new one.
 */
using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public static class GatewayModelExtensions
{
    #region --> Print Server
    #region -> Printers
    /// <summary>
    /// Each boolean capability is read from the Properties bitmask with HasFlag. For example,
    /// Properties holding IsColor and IsDuplex sets those two to true and all the other flags to
    /// false. Missing map coordinates become -1 and a missing Connect becomes true. Id is left null
    /// and CalculateID is then called on the built printer, and its return value is what this
    /// method returns.
    /// </summary>
    public static VpsxPrinter? ToVpsxPrinter(this PrinterBasicInfo? p) =>
        p is not null ? new VpsxPrinter()
        {
            Contact = p.Contact, Department = p.Department, Group = p.Group, Id = null, IppUrl = p.IppUrl,
            IsColor = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.IsColor),
            IsDuplex = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.IsDuplex),
            IsMobilePrint = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.IsMobilePrint),
            IsPersonalQ = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.IsPersonalQ),
            IsPullPrint = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.IsPullPrint),
            IsStaple = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.IsStaple),
            UserProp01 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp01),
            UserProp02 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp02),
            UserProp03 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp03),
            UserProp04 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp04),
            UserProp05 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp05),
            UserProp06 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp06),
            UserProp07 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp07),
            UserProp08 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp08),
            UserProp09 = p.Properties.HasFlag(TALMEVIO.VPSX.VpsxDeviceProperties.UserProp09),
            Location = p.Location, LongName = p.LongName, MapX = p.MapX ?? -1, MapY = p.MapY ?? -1, Printer = p.Name,
            Status = p.Status, StatusString = p.StatusString, VPSID = p.SystemId,
            Connect = p.Connect ?? true
        }.CalculateID() : null;
    #endregion /<- Printers

    #region -> Locations
    /// <summary>
    /// Only the full path and the parent marker are carried over, passed positionally to the
    /// location constructor.
    /// </summary>
    public static VpsxLocation? ToVpsxLocation(this Location? l) =>
        l is not null ? new(l.FullPath, l.IsParent) : null;
    #endregion /<- Locations
    #endregion /<- Print Server

    #region --> User Profile
    /// <summary>
    /// Each section goes through its own converter, and those converters accept null, so a section
    /// missing from the gateway profile stays null here instead of throwing.
    /// </summary>
    public static Director.Models.Profile? ToPersonalPrint(this UserProfile? p) =>
        p is not null ? new()
        {
            GeneralPreferences = p.General.ToPersonalPrint(),
            PrintPreferences = p.Print.ToPersonalPrint(),
            PullPrintPreferences = p.Delegate.ToPersonalPrint(),
            ScanPreferences = p.Scan.ToPersonalPrint(),
            PullPrintDelegates = p.Delegates.ToPersonalPrint(),
            AddressBookEntries = p.AddressBookEntries.ToPersonalPrint()
        } : null;
    /// <summary>
    /// The four Show flags are set to true on every converted profile, whatever the source profile
    /// holds.
    /// </summary>
    public static UserProfile? ToGateway(this Director.Models.Profile? p) =>
        p is not null ? new()
        {
            General = p.GeneralPreferences.ToGateway(),
            Print = p.PrintPreferences.ToGateway(),
            Delegate = p.PullPrintPreferences.ToGateway(),
            Scan = p.ScanPreferences.ToGateway(),
            Delegates = p.PullPrintDelegates.ToGateway(),
            AddressBookEntries = p.AddressBookEntries.ToGateway(),
            ShowSecurePrint = true,
            ShowDelegates = true,
            ShowSecureScan = true,
            ShowAddressBook = true
        } : null;

    #region -> General
    /// <summary>
    /// A field-for-field copy of language and date settings, matched by ToGateway below.
    /// </summary>
    public static GeneralPreferences? ToPersonalPrint(this UserGeneralProfile? p) =>
        p is not null ? new()
        {
            Language            = p.Language,
            DateDelimiter       = p.DateDelimiter,
            DateFormat          = p.DateFormat
        } : null;
    public static UserGeneralProfile? ToGateway(this GeneralPreferences? p) =>
        p is not null ? new()
        {
            Language            = p.Language,
            DateDelimiter       = p.DateDelimiter,
            DateFormat          = p.DateFormat
        } : null;
    #endregion /<- General

    #region -> Print
    /// <summary>
    /// Each value travels with its companion Limits property. Use WithoutLimits on the gateway side
    /// to drop the limits.
    /// </summary>
    public static PrintPreferences? ToPersonalPrint(this UserPrintProfile? p) =>
        p is not null ? new()
        {
            AutoReleaseJobsOnAuth       = p.AutoReleaseJobsOnAuth,
            AutoReleaseJobsOnAuthLimits = p.AutoReleaseJobsOnAuthLimits,
            AutoReleaseMaxJobs          = p.AutoReleaseMaxJobs,
            AutoReleaseMaxLimits        = p.AutoReleaseMaxLimits,
            QueueTime                   = p.QueueTime,
            QueueTimeLimits             = p.QueueTimeLimits,
            RetainTime                  = p.RetainTime,
            RetainTimeLimits            = p.RetainTimeLimits,
        } : null;
    public static UserPrintProfile? ToGateway(this PrintPreferences? p) =>
        p is not null ? new()
        {
            AutoReleaseJobsOnAuth       = p.AutoReleaseJobsOnAuth,
            AutoReleaseJobsOnAuthLimits = p.AutoReleaseJobsOnAuthLimits,
            AutoReleaseMaxJobs          = p.AutoReleaseMaxJobs,
            AutoReleaseMaxLimits        = p.AutoReleaseMaxLimits,
            QueueTime                   = p.QueueTime,
            QueueTimeLimits             = p.QueueTimeLimits,
            RetainTime                  = p.RetainTime,
            RetainTimeLimits            = p.RetainTimeLimits,
        } : null;
    /// <summary>
    /// Sets the four limit properties to null on the passed instance itself and returns that same
    /// instance, so any other reference to it sees the cleared limits too.
    /// </summary>
    public static UserPrintProfile? WithoutLimits(this UserPrintProfile? p)
    {
        if (p is null)
            return null;
        p.AutoReleaseJobsOnAuthLimits = null;
        p.AutoReleaseMaxLimits = null;
        p.QueueTimeLimits = null;
        p.RetainTimeLimits = null;
        return p;
    }
    #endregion /<- Print

    #region -> Delegate
    /// <summary>
    /// A copy of the five pull-print delegation settings, mirrored exactly by ToGateway below.
    /// </summary>
    public static PullPrintPreferences? ToPersonalPrint(this UserDelegateProfile? p) =>
        p is not null ? new()
        {
            IsAllowed = p.IsAllowed,
            DelegateMode = p.DelegateMode,
            ExpirationMode = p.ExpirationMode,
            ExpirationDurationType = p.ExpirationDurationType,
            ExpirationDuration = p.ExpirationDuration,
        } : null;
    public static UserDelegateProfile? ToGateway(this PullPrintPreferences? p) =>
        p is not null ? new()
        {
            IsAllowed = p.IsAllowed,
            DelegateMode = p.DelegateMode,
            ExpirationMode = p.ExpirationMode,
            ExpirationDurationType = p.ExpirationDurationType,
            ExpirationDuration = p.ExpirationDuration,
        } : null;
    #endregion /<- Delegate

    #region -> Scan
    /// <summary>
    /// DefaultFolder, DefaultFormat and DestinationLimits are assigned straight across. The reverse
    /// conversion does the same.
    /// </summary>
    public static ScanPreferences? ToPersonalPrint(this UserScanProfile? p) =>
        p is not null ? new()
        {
            DefaultFolder = p.DefaultFolder,
            DefaultFormat = p.DefaultFormat,
            DestinationLimits = p.DestinationLimits
        } : null;
    public static UserScanProfile? ToGateway(this ScanPreferences? p) =>
        p is not null ? new()
        {
            DefaultFolder = p.DefaultFolder,
            DefaultFormat = p.DefaultFormat,
            DestinationLimits = p.DestinationLimits
        } : null;
    /// <summary>
    /// Clears only DestinationLimits, changing the passed object in place and returning it.
    /// </summary>
    public static UserScanProfile? WithoutLimits(this UserScanProfile? p)
    {
        if (p is null)
            return null;
        p.DestinationLimits = null;
        return p;
    }
    #endregion /<- Scan

    #region -> Delegates
    /// <summary>
    /// A null collection gives null, not an empty list. A null element gives a null entry, because
    /// the per-item converter passes null through.
    /// </summary>
    public static ICollection<PullPrintDelegate>? ToPersonalPrint(this IEnumerable<UserDelegateEntry>? delegates) =>
        delegates?.Select(x => x.ToPersonalPrint())?.ToList();
    public static ICollection<UserDelegateEntry>? ToGateway(this IEnumerable<PullPrintDelegate>? delegates) =>
        delegates?.Select(x => x.ToGateway())?.ToList();
    /// <summary>
    /// An entry that is really a DirectorGatewayDelegateEntry, as produced by ToGateway, is turned
    /// back through ToDirector. Any other entry is rebuilt from its fields, with Identifier
    /// becoming the delegate's LoginId.
    /// </summary>
    public static PullPrintDelegate? ToPersonalPrint(this UserDelegateEntry? d) =>
        d is DirectorGatewayDelegateEntry pd ? pd.ToDirector() :
        d is not null ? new()
        {
            Id = d.Id,
            Delegate = new()
            {
                LoginId = d.Identifier,
                DisplayName = d.DisplayName,
                Email = d.Email
            },
            Expiration = d.Expiration
        } : null;
    /// <summary>
    /// Always wraps the delegate in DirectorGatewayDelegateEntry, which is the type the check in
    /// ToPersonalPrint above recognizes.
    /// </summary>
    public static UserDelegateEntry? ToGateway(this PullPrintDelegate? d) =>
        d is not null ? new DirectorGatewayDelegateEntry(d) : null;
    #endregion /<- Delegates

    #region -> AddressBook
    public static ICollection<AddressBookEntry>? ToPersonalPrint(this IEnumerable<UserAddressBookEntry>? entries) =>
        entries?.Select(x => x.ToPersonalPrint())?.ToList();
    public static ICollection<UserAddressBookEntry>? ToGateway(this IEnumerable<AddressBookEntry>? entries) =>
        entries?.Select(x => x.ToGateway())?.ToList();
    /// <summary>
    /// Destinations are converted one by one through the destination converter below, and a null
    /// destination list stays null.
    /// </summary>
    public static AddressBookEntry? ToPersonalPrint(this UserAddressBookEntry? e) =>
        e is not null ? new()
        {
            Id = e.Id,
            Name = e.Name,
            Destinations = e.Destinations?.Select(x => x.ToPersonalPrint())?.ToList()
        } : null;
    public static UserAddressBookEntry? ToGateway(this AddressBookEntry? e) =>
        e is not null ? new()
        {
            Id = e.Id,
            Name = e.Name,
            Destinations = e.Destinations?.Select(x => x.ToGateway())?.ToList()
        } : null;
    /// <summary>
    /// Id, Destination, DestinationType and ExtraData are assigned straight across, matching
    /// ToGateway below.
    /// </summary>
    public static AddressBookEntryDestination? ToPersonalPrint(this UserAddressBookEntryDestination? d) =>
        d is not null ? new()
        {
            Id = d.Id,
            Destination = d.Destination,
            DestinationType = d.DestinationType,
            ExtraData = d.ExtraData
        } : null;
    public static UserAddressBookEntryDestination? ToGateway(this AddressBookEntryDestination? d) =>
        d is not null ? new()
        {
            Id = d.Id,
            Destination = d.Destination,
            DestinationType = d.DestinationType,
            ExtraData = d.ExtraData
        } : null;
    #endregion /<- AddressBook
    #endregion /<- User Profile

    #region --> Directory Services
    /// <summary>
    /// The result is a materialized List exposed as IEnumerable, so enumerating it more than once
    /// does not run the conversion again.
    /// </summary>
    public static IEnumerable<TALMEVIO.Gateway.API.Models.DirectoryServices.User>? ToPersonalPrint(this IEnumerable<DirectoryServicesUser>? users) =>
        users?.Select(x => x.ToPersonalPrint())?.ToList();
    /// <summary>
    /// The directory user's Name becomes the LoginId.
    /// </summary>
    public static TALMEVIO.Gateway.API.Models.DirectoryServices.User? ToPersonalPrint(this DirectoryServicesUser? u) =>
        u is not null ? new()
        {
            LoginId = u.Name,
            DisplayName = u.DisplayName,
            Email = u.Email
        } : null;
    #endregion /<- Directory Services
}
