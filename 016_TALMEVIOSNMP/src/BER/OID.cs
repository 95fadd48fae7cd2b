using System;
using System.Linq;
using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
#nullable disable
    /// <summary>
    /// Implements the BER OBJECT IDENTIFIER type. The first two arcs share the first
    /// sub-identifier (40 * first + second) and every sub-identifier is a base-128 number with
    /// bit 8 set on all octets but its last; for example 1.3.6.1 encodes as 2B 06 01.
    /// </summary>
    public class OID : IBERValue
    {
        private uint[] _arcs;

        /// <summary>
        /// The arcs of this object identifier.
        /// </summary>
        public uint[] Arcs
        {
            get
            {
                return this._arcs;
            }
        }

        // --
        public OID()
        {
            this._arcs = Array.Empty<uint>();
        }

        // --
        public OID(uint[] arcs_)
        {
            this._arcs = (uint[])(arcs_ ?? Array.Empty<uint>()).Clone();
        }

        // --

        /// <summary>
        /// Creates the OID of parent_ followed by subArcs_, e.g. a table entry's column.
        /// </summary>
        public OID(OID parent_, params uint[] subArcs_)
        {
            this._arcs = parent_._arcs.Concat(subArcs_ ?? Array.Empty<uint>()).ToArray();
        }

        // --
        public BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.OIDTag;
        }

        // --

        /// <summary>
        /// Tells whether other_ lies below this OID in the tree (it starts with all of this OID's
        /// arcs and has more).
        /// </summary>
        public bool IsDescendant(OID other_)
        {
            if (other_ == null || other_._arcs.Length <= this._arcs.Length)
            {
                return false;
            }

            for (int i = 0; i < this._arcs.Length; i++)
            {
                if (this._arcs[i] != other_._arcs[i])
                {
                    return false;
                }
            }
            return true;
        }

        // --
        private uint GetFirstSubIdentifier()
        {
            uint first = (this._arcs.Length > 0) ? this._arcs[0] : 0;
            uint second = (this._arcs.Length > 1) ? this._arcs[1] : 0;
            return first * 40 + second;
        }

        // --
        public int GetContentLength()
        {
            if (this._arcs.Length == 0)
            {
                return 0;
            }

            int len = BERUtils.GetVLQLength(GetFirstSubIdentifier());
            for (int i = 2; i < this._arcs.Length; i++)
            {
                len += BERUtils.GetVLQLength(this._arcs[i]);
            }
            return len;
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            var arcs = new System.Collections.Generic.List<uint>();
            int offset = offset_;
            int end = offset_ + len_;

            while (offset < end)
            {
                ulong val = 0;
                byte b;
                do
                {
                    if (offset >= end)
                    {
                        throw new BERException("OID sub-identifier goes past the end of its content");
                    }
                    b = buffer_[offset++];
                    val = (val << 7) | (uint)(b & 0x7F);
                    if (val > uint.MaxValue)
                    {
                        throw new BERException("OID sub-identifier exceeds 32 bits");
                    }
                }
                while ((b & 0x80) == 0x80);

                if (arcs.Count == 0)
                {
                    // the first sub-identifier holds the first two arcs
                    uint first = (val < 40) ? 0u : (val < 80) ? 1u : 2u;
                    arcs.Add(first);
                    arcs.Add((uint)val - first * 40);
                }
                else
                {
                    arcs.Add((uint)val);
                }
            }

            this._arcs = arcs.ToArray();
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            if (this._arcs.Length == 0)
            {
                return;
            }

            int offset = WriteSubIdentifier(GetFirstSubIdentifier(), buffer_, offset_);
            for (int i = 2; i < this._arcs.Length; i++)
            {
                offset = WriteSubIdentifier(this._arcs[i], buffer_, offset);
            }
        }

        // --
        private static int WriteSubIdentifier(uint value_, byte[] buffer_, int offset_)
        {
            int len = BERUtils.GetVLQLength(value_);
            for (int i = len - 1; i >= 0; i--)
            {
                byte b = (byte)((value_ >> (7 * i)) & 0x7F);
                buffer_[offset_++] = (i > 0) ? (byte)(b | 0x80) : b;
            }
            return offset_;
        }

        // --
        public override bool Equals(object obj)
        {
            OID other = obj as OID;
            return other != null && this._arcs.SequenceEqual(other._arcs);
        }

        // --
        public override int GetHashCode()
        {
            int hash = 17;
            foreach (uint arc in this._arcs)
            {
                hash = hash * 31 + (int)arc;
            }
            return hash;
        }

        // --

        /// <summary>
        /// Returns the dotted form, e.g. 1.3.6.1.2.1.1.1.0.
        /// </summary>
        public override string ToString()
        {
            return string.Join(".", this._arcs);
        }
    }
}
