namespace TALMEVIO.Policy.Rules.Conditions
{
    /// <summary>
    /// Valid time operators
    /// </summary>
    public enum TimeOperator
    {
        /// <summary>
        /// On or before specified time
        /// </summary>
        ON_OR_BEFORE,
        /// <summary>
        /// On or after specified time
        /// </summary>
        ON_OR_AFTER
    }
}
