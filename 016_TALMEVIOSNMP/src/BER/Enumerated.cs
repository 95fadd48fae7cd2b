/*
 * Reuses Integer32's signed content encoding under a different tag, with first byte 0x4A
 * (application class 0x40 | number 10).
 */
namespace TALMEVIO.SNMP.BER
{
    public class Enumerated : Integer32
    {
        public Enumerated()
        {

        }

        // --
        public Enumerated(int value_)
            : base(value_)
        {

        }

        // --
        public override BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.EnumeratedTag;
        }
    }
}
