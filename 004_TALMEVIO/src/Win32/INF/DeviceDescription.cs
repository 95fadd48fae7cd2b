using System.Linq;

namespace TALMEVIO.Win32.INF;

using System.Collections.Generic;
using System;

/// <summary>
/// Device description
/// </summary>
/// <remarks>
/// <para>A device description in the [Manufacturer] section of a manufacturer's INF file appears as follows:</para>
/// <para>
/// description-line = quoted-description / unquoted-description<br />
/// quoted-description = QUOTATION-MARK description QUOTATION-MARK "=" model-sect-name "," hardware-ID [ "," compat-ID ]...
/// </para>
/// Where:
/// <list type="bullet">
/// <item>description is a device description specified either with or without quotation marks</item>
/// <item>model-sect-name identifies a model-specific section that describes the installation process for this device</item>
/// <item>hardware-ID is an ID that Windows uses to associate a device with a specific driver</item>
/// <item>[compat-ID] optionally specifies additional driver IDs that indicate the device is compatible with a less-specific driver</item>
/// </list>
/// <para>A device description that specifies the OS that drivers are for must have the following form:</para>
/// <para>
/// description-line = quoted-description / unquoted-description<br />
/// quoted-description = QUOTATION-MARK description QUOTATION-MARK "=" model-sect-name "." target-OS-version "," hardware-ID [ "," compat-ID ]...
/// </para>
/// <para>Where target-OS-version specifies the target OS for drivers.</para>
/// <para>For more information, read <see cref="https://learn.microsoft.com/en-us/windows-hardware/drivers/install/signature-requirements-for-64-bit-windows#target-driver-version-attribute">the documentation</see>.</para>
/// </remarks>
public class DeviceDescription
{
    private InfFile _infFile;
    private IReadOnlyList<string> _copyFiles;

    /// <summary>
    /// The name of the section that contains details about the model.
    /// </summary>
    public string InstallSectionName { get; } = string.Empty;
    /// <summary>
    /// the hardware ID (and corresponding TargetOSVersion) that is used to match the driver to the target system.
    /// </summary>
    public string HardwareID { get; } = string.Empty;

    /// <summary>
    /// A string specifying the OS version that the hardware ID applies to.
    /// </summary>
    public string TargetOSVersion { get; } = string.Empty;

    /// <summary>
    /// The list of hardware/compatible IDs.
    /// </summary>
    public IReadOnlyList<string> CompatibleIDs { get; }

    /// <summary>
    /// Human-readable description of the device.
    /// </summary>
    public string Description { get; } = string.Empty;

    /// <summary>
    /// Create a new <see cref="DeviceDescription"/> instance from an <see cref="InfLine"/>.
    /// </summary>
    /// <param name="line">Describes a device description in the [Manufacturer] section of a manufacturer's INF file</param>
    /// <param name="targetOSVersion">
    /// A string specifying the OS version that the hardware ID applies to.
    /// </param>
    public DeviceDescription(InfLine line, string targetOSVersion)
    {
        ArgumentNullException.ThrowIfNull(line);
        TargetOSVersion = targetOSVersion;
        _infFile = line.File;

        uint fieldCount = line.GetFieldCount();
        Description = line.GetStringField(0);
        if (fieldCount > 0)
            InstallSectionName = line.GetStringField(1);
        if (fieldCount > 1)
            HardwareID = line.GetStringField(2);

        List<string> compatIDs = new();
        // Field 0 is the description and fields 1 and 2 are the install section and hardware ID,
        // so compatible IDs start at field 3; the loop runs up to and including the field count
        // because fields are numbered from 1.
        for (uint i = 3; i <= fieldCount; i++) // Compatible IDs are optional
            compatIDs.Add(line.GetStringField(i));
        CompatibleIDs = compatIDs.AsReadOnly();
    }

    /// <summary>
    /// Get the string representation of the line as in the INF file.
    /// </summary>
    /// <returns>
    /// <para>"quoted-description" = section-name "," hardware-id [",compat-id"]...</para>
    /// <para>To be more precise: if the Description has no space, the quotation-mark is omitted.</para>
    /// </returns>
    public override string ToString()
    {
		// The description is quoted only when it contains a space.
		string quotedDescription = Description.Contains(' ') ? $"\"{Description}\"" : Description;

		if (CompatibleIDs.Count > 0)
			return $"{quotedDescription} = {InstallSectionName},{HardwareID},{string.Join(",", CompatibleIDs)}";
		else
			return $"{quotedDescription} = {InstallSectionName},{HardwareID}";
    }

    /// <summary>
    /// All files that, as specified by the INF file, need to be installed for this device.
    /// </summary>
    public IReadOnlyList<string> CopyFiles
    {
        get
        {
            // Computed on first access and cached for the lifetime of this object; later reads
            // return the same list even if the INF file changes.
            _copyFiles ??= GetCopyFilesInternal();
            return _copyFiles;
        }
    }

    /// <summary>
    /// Get all files that, as specified by the INF file, need to be installed for this device.
    /// </summary>
    /// <returns></returns>
    private List<string> GetCopyFilesInternal()
    {
        // check TargetOSVersion
        // https://learn.microsoft.com/en-us/windows-hardware/drivers/install/signature-requirements-for-64-bit-windows#target-driver-version-attribute
        // A string specifying the OS version that the hardware ID applies to.
        // If this attribute is specified, its value must either be "NTx86" to specify 32-bit versions of Windows,
        // or a Windows major/minor/build version number, such as "10.0.135", "6.3", and so on.

        HashSet<string> processedSections = new();
        // A set, so a file named by several sections is listed only once.
        HashSet<string> copyFiles = new();
        // When a target OS version was given, the install section is looked up with that suffix,
        // e.g. "Model" with "NTamd64" becomes "Model.NTamd64".
        string sectionName = string.IsNullOrEmpty(TargetOSVersion) ? InstallSectionName : $"{InstallSectionName}.{TargetOSVersion}";

        ProcessCopyFilesFromSection(processedSections, sectionName, copyFiles);

        List<string> copyFilesList = copyFiles.ToList();
        // Sorted so the result does not depend on section or traversal order.
        copyFilesList.Sort();

        return copyFilesList;
    }

    const string CopyFile = "CopyFiles";
    private void ProcessCopyFilesFromSection(HashSet<string> processedSections, string section, HashSet<string> result)
    {
        // Sections already visited are skipped, so a CopyFiles directive that refers back to an
        // enclosing section cannot recurse forever, and a section shared by several lists is read
        // once.
        if (processedSections.Contains(section))
            return;

        processedSections.Add(section);

        InfLine line = _infFile.FindFirstLine(section, CopyFile);
        if (line != null) // we found the file list
        {
            ProcessCopyFiles(processedSections, line.GetStringFields(), result);
        }
        else // file list not found, means: process all entries in the current section as "CopyFiles"
        {
            // Without a CopyFiles key, every line of the section is taken as a file entry and its
            // first field is collected.
            for (InfLine firstLine = _infFile.FindFirstLine(section, null); firstLine != null; firstLine = firstLine.GetNextLine())
                result.Add(firstLine.GetStringField(1));
        }
    }

    /// <summary>
    /// Enumerate printer *.inf entries
    /// </summary>
    /// <param name="processedSections"></param>
    /// <param name="fields"></param>
    /// <param name="result"></param>
    private void ProcessCopyFiles(HashSet<string> processedSections, List<string> fields, HashSet<string> result)
    {
        foreach (string field in fields)
        {
            // A field starting with "@" names a single file directly; the prefix is stripped
            // before adding, so "@unidrv.dll" yields "unidrv.dll".
            if (field.StartsWith("@")) // simple file name -> copy it
            {
                result.Add(field.Substring(1));
            }
            else // section name -> recursively evaluate section
            {
                // Any other field is treated as the name of a file-list section and is expanded
                // recursively into the same result set.
                ProcessCopyFilesFromSection(processedSections, field, result);
            }
        }
    }
}
