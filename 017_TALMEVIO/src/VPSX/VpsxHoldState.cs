namespace TALMEVIO.VPSX
{
    /// <summary>
    /// Invalid is 0, so an unset value reads as Invalid.
    /// </summary>
    public enum VpsxHoldState
    {
        Invalid = 0,
        Yes = 1,
        No = 2,
        Transferred = 3,
        // Names used by callers for the same states: None is the unset state, Hold/Held is Yes,
        // Release/Released is No, Temporary is the "T" state.
        None = Invalid,
        Hold = Yes,
        Held = Yes,
        Release = No,
        Released = No,
        Temporary = Transferred
    }
}
