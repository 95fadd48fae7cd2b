/*
 * Keeps a list of URIs alongside the raw text each was built from, at matching indexes. Text the
 * Uri constructor rejects leaves null in Values but stays in RawStrings. CloneWithValue accepts a
 * single value or an IList, and takes Uri objects by their original text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.IPP.Attributes
{
    public class UriListAttribute : BaseAttribute
    {
        public IReadOnlyList<Uri?> Values { get; private set; }
        public IReadOnlyList<string?> RawStrings { get; private set; }

        protected UriListAttribute(AttributeMetadata meta, List<string?> list)
            : base(meta)
        {
            // Values and RawStrings always have equal length, so index i in one refers to index i
            // in the other.
            if (list != null)
            {
                var ulist = new List<Uri?>();
                var rlist = new List<string?>();

                foreach (var s in list)
                {
                    try
                    {
                        // A null or relative string makes the Uri constructor throw. The catch
                        // records null at that index instead of failing the whole list.
                        ulist.Add(new Uri(s!));
                    }
                    catch(Exception)
                    {
                        ulist.Add(null);
                    }

                    rlist.Add(s);
                }
                Values = ulist.AsReadOnly();
                RawStrings = rlist.AsReadOnly();
                return;
            }

            Values = new List<Uri?>().AsReadOnly();
            RawStrings = new List<string?>().AsReadOnly();
        }

        /// <summary>
        /// Encodes the original text of the parsed list, so entries that failed to parse go out as null.
        /// </summary>
        public override object GetEncodeValue() => Values.Select(v => v?.OriginalString).ToList();

        public override IAttribute? CloneWithValue(object value)
        {
            if (value is null)
                return null;

            // A single non-list value becomes a one-element list. A Uri is taken by OriginalString
            // and anything else by ToString.
            if (value is not System.Collections.IList valueList)
                return new UriListAttribute(Metadata, new List<string?> { value is Uri u ? u.OriginalString : value.ToString() });

            var values = new List<string?>();
            foreach (var v in valueList)
            {
                if (v is not null)
                    values.Add(v is Uri u ? u.OriginalString : v.ToString());
            }
            return new UriListAttribute(Metadata, values);
        }

        /// <summary>
        /// Unparsed entries print as empty text between the separators.
        /// </summary>
        public override string ToString() => string.Join(", ", Values);

        public static UriListAttribute Prototype(string attr)
            => new(new AttributeMetadata(attr, ValueTag.Uri), null!);
    }
}
