/*
 * Wraps an OutOfBandValueType in an object whose text form is the enum member's name.
 */
namespace TALMEVIO.IPP
{
    public class OutOfBandValue
    {
        public OutOfBandValueType ValueType { get; }

        public OutOfBandValue(OutOfBandValueType valueType)
        {
            ValueType = valueType;
        }

        public override string ToString()
        {
            return ValueType.ToString();
        }
    }
}
