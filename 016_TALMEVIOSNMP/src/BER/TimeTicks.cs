using System;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// An SMI TimeTicks value, in hundredths of a second.
    /// </summary>
    public class TimeTicks : Unsigned32
    {
        public TimeTicks()
        {

        }

        // --
        public TimeTicks(uint value_)
            : base(value_)
        {

        }

        // --
        public override BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.TimeTicksTag;
        }

        // --
        public override string ToString()
        {
            return TimeSpan.FromMilliseconds(this.Value * 10.0).ToString();
        }
    }
}
