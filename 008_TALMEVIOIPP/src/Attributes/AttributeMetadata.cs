namespace TALMEVIO.IPP.Attributes
{
    /// <summary>
    /// Name and value tag of an attribute; shared by a prototype and every clone made from it.
    /// </summary>
    public class AttributeMetadata
    {
        public string Name { get; }

        public ValueTag ValueTag { get; }

        public AttributeMetadata(string name, ValueTag tag)
        {
            Name = name;
            ValueTag = tag;
        }

        public override string ToString() => $"{Name} ({ValueTag})";
    }
}
