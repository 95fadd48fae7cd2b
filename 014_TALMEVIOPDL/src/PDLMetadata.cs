using System.Text.Json.Serialization;

namespace TALMEVIO.PDL;

public class PDLMetadata
{
    public string? FilePath { get; set; }
    public string? Driver { get; set; }
    /// <summary>
    /// Excluded from System.Text.Json output, so the raw header text is not serialized.
    /// </summary>
    [JsonIgnore]
    public string? PJLHeader { get; set; }
    /// <summary>
    /// The offset from the from the end of the metadata section to the start of the PJL header, if
    /// any. Normally this would be 0; any other value indicates the PJL header immediately
    /// following the metadata section was not correct (or was missing) but another one was found.
    /// -1 indicates no PJL header was found.
    /// </summary>
    /// <remarks>This behavior was specifically observed in 3rd-party FARGO HDP800 files, where the
    /// PJL header at the beginning of the file was illegal, but another one appeared near the end
    /// of the file - so we abandon the original, and go with the one we found. Normal PCL drivers
    /// wouldn't abandon a "syntactically" correct PJL header, even if semantically wrong.</remarks>
    public long IdxPJLUniversalEndLang { get; set; } = -1;
    /// <summary>
    /// The Idx fields use -1 for not found; IdxBeginDataStream instead starts at 0.
    /// </summary>
    public long IdxBeginPJLHeader { get; set; } = -1;
    public long IdxPJLEnterLanguage { get; set; } = -1;
    public long IdxEndPJLHeader { get; set; } = -1;
    public long IdxBeginDataStream { get; set; } = 0;
    /// <summary>
    /// Defaults to one copy when no count is set.
    /// </summary>
    public int Copies { get; set; } = 1;
    public bool Economode { get; set; } = false;
    /// <summary>
    /// IsMonochrome and HasColor are separate flags and are not kept in sync here.
    /// </summary>
    public bool IsMonochrome { get; set; } = false;
    public bool HasColor { get; set; }
    public int Pages { get; set; }
    public string? PaperSize { get; set; }
    public bool IsDuplex { get; set; }
    public bool HasPJLHeader { get; set; } = false;
    public PDLType PDLType { get; set; } = PDLType.Unknown;
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public Dictionary<string, string> PJLVariables { get; set; } = [];
}
