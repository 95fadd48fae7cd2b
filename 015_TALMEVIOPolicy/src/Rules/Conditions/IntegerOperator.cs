namespace TALMEVIO.Policy.Rules.Conditions
{
    /// <summary>
    /// Valid integer operators
    /// </summary>
    public enum IntegerOperator
    {
        /// <summary>
        /// Greater than
        /// </summary>
        GREATER_THAN,
        /// <summary>
        /// Greater tahn or equal to
        /// </summary>
        GREATER_THAN_OR_EQUAL_TO,
        /// <summary>
        /// Less than
        /// </summary>
        LESS_THAN,
        /// <summary>
        /// Less than or equal to
        /// </summary>
        LESS_THAN_OR_EQUAL_TO,
        /// <summary>
        /// Equal to
        /// </summary>
        EQUAL_TO,
        /// <summary>
        /// Not equal to
        /// </summary>
        NOT_EQUAL_TO
    }
}
