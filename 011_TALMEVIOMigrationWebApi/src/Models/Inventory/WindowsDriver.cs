/*
 * Stored record of a Windows print driver: identity and version fields, INF details, upload state,
 * links to staged or mapped drivers, and its saved configurations. The INF language codes and tags
 * are stored as single strings. Unmapped list properties convert to and from those strings through
 * DriverLanguageUtils.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using Newtonsoft.Json;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

public class WindowsDriver
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    public long Id { get; set; }

    [CaseInsensitive]
    public string Manufacturer { get; set; }

    [CaseInsensitive]
    public string DriverName { get; set; }

    [CaseInsensitive]
    public string DriverVersion { get; set; }

    /// <summary>
    /// Stored in a Date column, so only the calendar date survives persistence.
    /// </summary>
    [Column(TypeName = "Date")]
    [DataType(DataType.Date)]
    public DateTime DriverDate { get; set; }

    public int DriverMajorVersion { get; set; }

    public int DriverMinorVersion { get; set; }

    public int DriverBuildNumber { get; set; }

    public int DriverRevision { get; set; }

    /// <summary>
    /// JsonIgnore keeps this value out of serialized JSON.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    [JsonIgnore]
    public string DriverKey { get; set; }

    [CaseInsensitive]
    public string Environment { get; set; }

    public string InfFilename { get; set; }

    public string InfLanguageLCIDs { get; set; }

    /// <summary>
    ///     A helper property that is not persisted in the database.
    ///     This is here for convenience only.
    /// </summary>
    [NotMapped]
    [JsonProperty(Required = Required.Default)]
    [JsonIgnore]
    public List<int> InfLanguageLCIDList
    {
        // Each get builds a new list, so adding to the returned list leaves InfLanguageLCIDs
        // unchanged; assign a whole list to store a change.
        get => DriverLanguageUtils.ConvertToLCIDList(InfLanguageLCIDs).ToList();
        set => InfLanguageLCIDs = DriverLanguageUtils.ConvertToLCIDString(value);
    }

    public string InfLanguageTags { get; set; }

    /// <summary>
    ///     A helper property that is not persisted in the database.
    ///     This is here for convenience.
    /// </summary>
    [NotMapped]
    [JsonProperty(Required = Required.Default)]
    [JsonIgnore]
    public List<string> InfLanguageTagList
    {
        // Works like the LCID list: the getter returns a fresh copy, so changes must be made by
        // reassigning.
        get => DriverLanguageUtils.ConvertToTagList(InfLanguageTags).ToList();
        set => InfLanguageTags = DriverLanguageUtils.ConvertToTagString(value);
    }

    public bool IsPackageAware { get; set; }

    public string LocalFilePath { get; set; }

    public bool IsUploaded { get; set; }

    public virtual long? StagedDriverId { get; set; }
    public virtual StagedWindowsDriver StagedDriver { get; set; }

    /// <summary>
    /// A second link to StagedWindowsDriver with its own key, separate from StagedDriver.
    /// </summary>
    public virtual long? MappedDriverId { get; set; }
    public virtual StagedWindowsDriver MappedDriver { get; set; }

    public virtual ICollection<WindowsDriverConfig> Configurations { get; set; }
}
