namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Job attribute set
    ///
    /// Refer IPP Version 2.0 (RFC 7472) Section 3.5.3
    /// Refer IPP Version 3.0 (PWG 5100.12) Section 4.1.2
    /// Delimiter tag value = 0x02 (JobAttrs)
    /// </summary>
    public class JobAttributeSet : AttributeSet
    {
        /// <summary>
        /// Gets the job attribute set type.
        /// </summary>
        public override AttributeSetType GetSetType()
        {
            return AttributeSetType.Job;
        }

        /// <summary>
        /// Gets the delimiter tag for the job attribute set.
        /// </summary>
        protected override DelimiterTag GetDelimiterTag()
        {
            // Paired with AttributeSetType.Job above. Each set subclass reports its own delimiter,
            // here JobAttrs, value 0x02 per the summary.
            return DelimiterTag.JobAttrs;
        }
    }
}
