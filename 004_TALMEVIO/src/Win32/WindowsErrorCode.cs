namespace TALMEVIO.Win32;

/// <summary>
/// Windows system error codes, plus the LSA status STATUS_SOME_NOT_MAPPED. The underlying type is
/// int because statuses are checked with Enum.IsDefined on an int. Several names share one value.
/// </summary>
public enum WindowsErrorCode : int
{
    /// <summary>
    /// Used for a status that has no member here.
    /// </summary>
    Unknown = -1,

    Success = 0,
    NO_ERROR = 0,
    FILE_NOT_FOUND = 2,
    ERROR_INVALID_PARAMETER = 87,
    InvalidParameter = ERROR_INVALID_PARAMETER,
    ERROR_INSUFFICIENT_BUFFER = 122,
    ERROR_ALREADY_EXISTS = 183,
    NoMoreItems = 259,
    STATUS_SOME_NOT_MAPPED = 0x00000107,
}
