namespace TALMEVIO.Win32.Print;

/// <summary>
/// Turns one JOB_INFO_n struct into a <see cref="Job"/>. The level, the struct layout read by
/// Create and the stride from GetStructSize must belong together.
/// </summary>
internal interface IJobInfoBuilder
{
    Job Create(IntPtr ptr_);
    uint GetJobInfoLevel();
    int GetStructSize();
}
