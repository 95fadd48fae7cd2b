// ReSharper disable once CheckNamespace
namespace TALMEVIO.PersonalPrint.Service.Process;

/// <summary>
/// Represents the outcome of running an external process, including the process instance and its captured output.
/// </summary>
public class ProcessExecutionResult
{
    /// <summary>
    /// The process that was executed.
    /// </summary>
    public global::System.Diagnostics.Process Process { get; internal init; }

    /// <summary>
    /// The output captured from the process.
    /// </summary>
    public string Output { get; internal init; }
}
