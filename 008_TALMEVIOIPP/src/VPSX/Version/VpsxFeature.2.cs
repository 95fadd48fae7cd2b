namespace TALMEVIO.IPP.VPSX.Version;

/// <summary>
/// Server features that the client can check for before using them.
/// </summary>
public enum VpsxFeature
{
    GetJobsAllNodes,
    GetJobsAllPrinters,
    SortingJobs
}
