/*
 * Profile of a print user as the director returns it from api/profile. It bundles the directory
 * user with general, print, pull-print and scan preferences, pull-print delegates, address book
 * entries and warnings.
 */
using System.Collections.Generic;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

/// <summary>
/// A aggregate of certain preference types that make up a printer user's profile.
/// </summary>
public class Profile
{
    public TALMEVIO.Gateway.API.Models.DirectoryServices.User? User { get; set; }

    public GeneralPreferences? GeneralPreferences { get; set; }

    /// <summary>
    /// ProfileService overwrites both license flags from the licensed products it looks up, so the
    /// values deserialized here do not last.
    /// </summary>
    public bool IsSecurePrintLicensed { get; set; }

    public bool IsSecureScanLicensed { get; set; }

    public bool IsAnyLangAllowed { get; set; }

    public PrintPreferences? PrintPreferences { get; set; }

    public PullPrintPreferences? PullPrintPreferences { get; set; }

    public ICollection<PullPrintDelegate>? PullPrintDelegates { get; set; }

    public ScanPreferences? ScanPreferences { get; set; }

    public ICollection<AddressBookEntry>? AddressBookEntries { get; set; }

    public ICollection<string>? Warnings { get; set; }
}
