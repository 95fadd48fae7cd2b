namespace TALMEVIO.Policy.Rules.Conditions
{
    /// <summary>
    /// Valid string operators
    /// </summary>
    public enum StringOperator
    {
        /// <summary>
        /// Begins with
        /// </summary>
        STARTS_WITH,
        /// <summary>
        /// Contains within
        /// </summary>
        CONTAINS,
        /// <summary>
        /// Ends with
        /// </summary>
        ENDS_WITH,
        /// <summary>
        /// Is
        /// </summary>
        IS,
        /// <summary>
        /// Is not
        /// </summary>
        IS_NOT,
        /// <summary>
        /// Does not contain with
        /// </summary>
        DOES_NOT_CONTAIN,
        /// <summary>
        /// Does not begin with
        /// </summary>
        DOES_NOT_START_WITH,
        /// <summary>
        /// Does not end with
        /// </summary>
        DOES_NOT_END_WITH
    }
}
