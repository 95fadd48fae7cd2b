namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks;

/// <summary>
/// All supported values of a service task category.
/// </summary>
public enum ServiceTaskCategory
{
    /// <summary>Service task category unknown or NA. Use this value to ensure a service task (one-time routine) is disabled.</summary>
    Unknown,
    /// <summary>Service task is of scan type.</summary>
    Scan,
    /// <summary>Service task is of analysis type.</summary>
    Analysis,
    /// <summary>Service task is of verification type.</summary>
    Verification,
    /// <summary>Service task is of deployment type.</summary>
    Deploy,
    /// <summary>Service task is for administrative usage, such as a database migration.</summary>
    Administrative = 5,
    /// <summary>Undesignated task for testing.</summary>
    Testing = -1
}

/// <summary>
/// All supported values of a service task status.
/// </summary>
public enum ServiceTaskStatus
{
    /// <summary>Unknown service task status or unset, such as new schedules or those not running or waiting to run.(Default)</summary>
    Unknown,
    /// <summary>Service task is running.</summary>
    Running,
    /// <summary>Service task has completed with no exceptions and was not canceled. Other statuses may be set if errors occurred.</summary>
    Completed,
    /// <summary>Service task execution was cancelled after starting.</summary>
    Cancelled,
    /// <summary>Service task execution failed for unspecified reasons; check logs.</summary>
    Failed,
    /// <summary>Service task execution is in the process of being started.</summary>
    Initiating,
    /// <summary>Service task execution is in the process of being cancelled.</summary>
    Cancelling,
}
