using System.IO;
using System.IO.Compression;

namespace TALMEVIO.PersonalPrint.Service.Diagnostics;

internal static class ZipArchiveExtensions
{
    /// <summary>
    /// Like ZipFileExtensions.CreateEntryFromFile, but opens the file with the given sharing, so
    /// files another process still writes (log files) can be archived.
    /// </summary>
    internal static ZipArchiveEntry CreateEntryFromFile(this ZipArchive archive, string sourceFileName, string entryName,
        CompressionLevel? compressionLevel = null, FileShare fileShare = FileShare.Read)
    {
        ArgumentNullException.ThrowIfNull(archive);
        ArgumentNullException.ThrowIfNull(sourceFileName);
        ArgumentNullException.ThrowIfNull(entryName);

        using var source = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read, fileShare);

        var entry = compressionLevel.HasValue ? archive.CreateEntry(entryName, compressionLevel.Value) : archive.CreateEntry(entryName);
        var lastWrite = File.GetLastWriteTime(sourceFileName);
        // Zip timestamps cannot hold dates before 1980.
        entry.LastWriteTime = lastWrite.Year < 1980 ? new DateTime(1980, 1, 1, 0, 0, 0) : lastWrite;

        using var destination = entry.Open();
        source.CopyTo(destination);

        return entry;
    }
}
