namespace TALMEVIO.Policy.Rules.Conditions
{
    /// <summary>
    /// Valid day of week operators
    /// </summary>
    public enum DayOfWeekOperator
    {
        /// <summary>
        /// Job is on the specified day of the week
        /// </summary>
        IS,
        /// <summary>
        /// Job is not on the specified day of the week
        /// </summary>
        IS_NOT
    }
}
