/*
 * Counter32 is an Unsigned32 that keeps its base class's content handling and changes only the
 * tag. It is written and decoded under first byte 0x41 (application class 0x40 | number 1).
 */
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// An SMI COUNTER value.
    /// </summary>
    public class Counter32 : Unsigned32
    {
        public Counter32()
        {
            
        }

        // --
        public Counter32(uint value_)
            :base(value_)
        {
            
        }

        // --
        public override BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.Counter32Tag;
        }
    }
}
