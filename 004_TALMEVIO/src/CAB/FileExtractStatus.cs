/*
 * Progress states for extracting one file, including a skipped outcome.
 */
namespace TALMEVIO.CAB
{
    public enum FileExtractStatus : int
    {
        Unknown = 0,
        BeginningExtraction = 1,
        ExtractionComplete = 2,
        Skipping = 3
    }
}
