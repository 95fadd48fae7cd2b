/*
 * Wraps one Resolution value and exposes its X, Y and unit. It accepts only Resolution instances
 * when a new value is set.
 */
namespace TALMEVIO.IPP.Attributes
{
    public class ResolutionAttribute : BaseAttribute
    {
        public Resolution Value { get; private set; }
        public int X => Value.XResolution;
        public int Y => Value.YResolution;
        public Resolution.UnitType Unit => Value.Unit;

        protected ResolutionAttribute(AttributeMetadata meta, int x, int y, Resolution.UnitType unitType)
            : this(meta, new Resolution(x, y, unitType))
        {}

        protected ResolutionAttribute(AttributeMetadata meta, Resolution res)
            : base(meta)
        {
            // The Prototype passes null, which is replaced by a default Resolution so that X, Y
            // and Unit can always be read.
            Value = res ?? new Resolution();
        }

        public override object GetEncodeValue() => Value;
        public override IAttribute? CloneWithValue(object value)
        {
            // Anything other than a Resolution instance yields null, so SetValue removes the
            // attribute instead of converting text or numbers.
            var res = ConvertToResolution(value);
            if (res != null)
                return new ResolutionAttribute(Metadata, res);
            return null;
        }

        protected Resolution? ConvertToResolution(object val)
        {
            if (val is Resolution)
                return (Resolution)val;
            return null;
        }

        public override string ToString() => Value.ToString();

        /// <summary>
        /// The cast picks the Resolution overload over the one taking three integers.
        /// </summary>
        public static ResolutionAttribute Prototype(string attrName, ValueTag tag=ValueTag.Resolution)
            => new(new AttributeMetadata(attrName, tag), (Resolution?)null!);
    }
}
