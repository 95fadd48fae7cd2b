namespace TALMEVIO.Win32;

/// <summary>
/// SID_NAME_USE, the kind of account a SID stands for.
/// </summary>
public enum SidNameUse : int
{
    User = 1,
    Group = 2,
    Domain = 3,
    Alias = 4,
    WellKnownGroup = 5,
    DeletedAccount = 6,
    Invalid = 7,
    Unknown = 8,
    Computer = 9,
    Label = 10,
    LogonSession = 11,
}
