using TALMEVIO.PDL.PCL6;

namespace TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform
{
    public static class PCL6TransformExtensions
    {
        /// <summary>
        /// Tests against a matching pattern, where the other attribute is matched if the tag of this
        /// attribute matches the tag of the other. If this attribute defines a value, the other
        /// attribute will be matched only if its value matches the value of this attribute.
        /// If this attribute does not define a value, then only the tag is matched.
        /// </summary>
        public static bool IsMatch(this PCL6Attribute attr, PCL6Attribute other)
        {
            // A null pattern or candidate never matches.
            if (attr == null || other == null)
                return false;

            // Example: a pattern with ID 0x2A and no value matches any 0x2A attribute; with a
            // value it must also be equal.
            return attr.RawID == other.RawID && (attr.Value == null || attr.Value.EqualsValue(other.Value));
        }
    }
}
