namespace TALMEVIO.PDL.PCL
{
    /// <summary>
    /// Fundamental PCL sequence starting with an [ESC]
    /// </summary>
    public abstract class AbstractPCLSequence
    {
        public const char PclEscape = (char)27;

        /// <summary>
        /// Implementations should return all characters in this sequence, not including the PCL escape, ie 0x1B
        /// </summary>
        /// <returns>Sequence excluding PCL escape prefix</returns>
        protected abstract string GetSequenceWithoutEscape();

        public override string ToString()
        {
            return $@"{PclEscape}{GetSequenceWithoutEscape()}";
        }

        /// <summary>
        /// Both hash code and equality come from the sequence text, so equal sequences hash alike.
        /// Instances of different subclasses with the same text compare equal.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override bool Equals(object? obj)
        {
            return obj is AbstractPCLSequence a && GetSequenceWithoutEscape().Equals(a.GetSequenceWithoutEscape());
        }
    }
}
