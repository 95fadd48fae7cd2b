/*
 * Maps a decoded identifier tag to a fresh, empty IBERValue so that BERCodec.Read can fill it
 * through ReadContent. A lazily built singleton holds two lookup tables. One is an array indexed
 * by the first identifier byte, which serves tags below 0x1F. The other is a dictionary keyed by
 * the full tag for extended tags, and it relies on BERIdentifierTag.Equals and GetHashCode. The
 * constructor fills the array. GetDataType picks a table with HasExtendedTag and falls back to
 * OctetString for any tag that has no creator.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.SNMP.Messages;

namespace TALMEVIO.SNMP.BER
{
    public class BERValueFactory
    {
        /// <summary>
        /// Each registered creator builds a new instance per call, so decoded values never share
        /// one object.
        /// </summary>
        delegate IBERValue DataTypeCreator();
        /// <summary>
        /// Indexed by the first identifier byte, which fully names every tag below 0x1F.
        /// </summary>
        DataTypeCreator[] _nonExtendedTypes = new DataTypeCreator[256];
        Dictionary<BERIdentifierTag, DataTypeCreator> _extendedTypes = new Dictionary<BERIdentifierTag, DataTypeCreator>();
        /// <summary>
        /// Marked volatile for the double-checked locking in Instance, so the unlocked first check
        /// reads the latest published reference.
        /// </summary>
        static volatile BERValueFactory _instance;
        static object _syncRoot = new object();

        // --
        public static BERValueFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // The second check inside the lock keeps two racing threads from each
                        // building a factory.
                        if (_instance == null)
                        {
                            _instance = new BERValueFactory();
                        }
                    }
                }

                return _instance;
            }
        }

        // --
        private BERValueFactory()
        {
            // If two types share a first byte, the later registration overwrites the earlier one
            // in the array.
            RegisterNonExtended(() => { return new EndOfContent(); });
            RegisterNonExtended(() => { return new TALMEVIO.SNMP.BER.Boolean(); });
            RegisterNonExtended(() => { return new Integer32(); });
            RegisterNonExtended(() => { return new OctetString(); });
            RegisterNonExtended(() => { return new Null(); });
            RegisterNonExtended(() => { return new OID(); });
            RegisterNonExtended(() => { return new Sequence(); });
            RegisterNonExtended(() => { return new IpAddress(); });
            RegisterNonExtended(() => { return new Counter32(); });
            RegisterNonExtended(() => { return new Unsigned32(); });
            RegisterNonExtended(() => { return new TimeTicks(); });
            RegisterNonExtended(() => { return new Opaque(); });
            RegisterNonExtended(() => { return new Counter64(); });
            RegisterNonExtended(() => { return new Enumerated(); });
            RegisterNonExtended(() => { return new NoSuchObject(); });
            RegisterNonExtended(() => { return new NoSuchInstance(); });
            RegisterNonExtended(() => { return new EndOfMibView(); });
            RegisterNonExtended(() => { return new GetRequest(); });
            RegisterNonExtended(() => { return new GetNextRequest(); });
            RegisterNonExtended(() => { return new Response(); });
            RegisterNonExtended(() => { return new GetBulkRequest(); });
            RegisterNonExtended(() => { return new Report(); });
        }

        // --
        private void RegisterNonExtended(DataTypeCreator creator_)
        {
            // One throwaway instance is built only to learn its tag. E.g. Sequence gives 0x30
            // (constructed 0x20 | 16), and GetRequest gives 0xA0 (context-specific 0x80 |
            // constructed 0x20 | 0).
            IBERValue value = creator_();
            this._nonExtendedTypes[value.GetTag().GetFirstByte()] = creator_;
        }

        // --
        public IBERValue GetDataType(BERIdentifierTag tag_)
        {
            DataTypeCreator creator = null;

            // All extended tags of one class and encoding share the same first byte, whose low
            // five bits are all set. The first byte alone can't tell them apart, so the full tag
            // is looked up instead.
            if (tag_.HasExtendedTag())
            {
                this._extendedTypes.TryGetValue(tag_, out creator);
            }
            else
            {
                creator = this._nonExtendedTypes[tag_.GetFirstByte()];
            }

            // Unknown tags decode as a raw OctetString rather than throwing, so their content
            // bytes are kept.
            if (creator != null)
            {
                // we found it..
                return creator();
            }

            // fail safe
            return new OctetString();
        }

        // --
        public IBERValue FromOctetString(OctetString octets_)
        {
            // Decodes one BER value starting at index 0; any bytes after that value are ignored.
            return BER.BERCodec.Read(octets_.Bytes);
        }
    }
}
