namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Group for attributes of unknown kind; written under the same delimiter as the unsupported
    /// group.
    /// </summary>
    public class UnknownAttributeSet : AttributeSet
    {
        public override AttributeSetType GetSetType() => AttributeSetType.Unknown;

        protected override DelimiterTag GetDelimiterTag() => DelimiterTag.UnsupportedAttrs;

        public UnknownAttributeSet()
            : base() {}
    }
}
