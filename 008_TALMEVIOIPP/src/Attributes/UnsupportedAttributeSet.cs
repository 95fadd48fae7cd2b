namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Group the server returns for attributes it rejected.
    /// </summary>
    public class UnsupportedAttributeSet : AttributeSet
    {
        public override AttributeSetType GetSetType() => AttributeSetType.Unsupported;

        protected override DelimiterTag GetDelimiterTag() => DelimiterTag.UnsupportedAttrs;

        public UnsupportedAttributeSet()
            : base() {}
    }
}
