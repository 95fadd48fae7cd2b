using System;

namespace TALMEVIO.Util.CAB;

/// <summary>
/// On failure, only Success, Error and InfFile are set.
/// </summary>
public class GenerateDriverCabResult
{
    /// <summary>
    /// Whether or not the cab create was a success.
    /// </summary>
    public bool Success { get; set; }
    /// <summary>
    /// Returns the Error if the result was not a success.
    /// </summary>
    public Exception Error { get; set; }
    /// <summary>
    /// The inf file used to create the cab.
    /// </summary>
    public string InfFile { get; set; }
    /// <summary>
    /// The resulting cab file path.
    /// </summary>
    public string CabPath { get; set; }
    /// <summary>
    /// Whether the cab has already been genereated.
    /// </summary>
    public bool AlreadyExists { get; set; }
    /// <summary>
    /// The VPSX index required for the printer installer.
    /// </summary>
    public long Index { get; set; }
}
