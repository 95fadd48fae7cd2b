namespace TALMEVIO.VPSX
{
    /// <summary>
    /// Invalid is 0, so an unset value reads as Invalid.
    /// </summary>
    public enum VpsxListOption
    {
        Invalid = 0,
        Yes = 1,
        No = 2,
        Only = 3,
        // Name used by callers for the unset value.
        None = Invalid
    }
}
