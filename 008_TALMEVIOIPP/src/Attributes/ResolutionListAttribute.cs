/*
 * Holds a read-only list of Resolution values built from any IList. Entries that are not
 * Resolution objects are skipped rather than rejected.
 */
using System.Collections.Generic;

namespace TALMEVIO.IPP.Attributes
{
    public class ResolutionListAttribute : BaseAttribute
    {
        protected ResolutionListAttribute(AttributeMetadata meta, List<Resolution> list)
            : base(meta)
        {
            // AsReadOnly wraps the given list without copying it, so later changes to the caller's
            // list show through Values.
            if (list != null)
                Values = list.AsReadOnly();
            else
                Values = new List<Resolution>().AsReadOnly();
        }

        public IReadOnlyList<Resolution> Values {get;}

        public override object GetEncodeValue() => Values;

        public override IAttribute? CloneWithValue(object value)
        {
            var list = ConvertToResolutionList(value);
            if (list != null)
                return new ResolutionListAttribute(Metadata, list);
            return null;
        }

        protected List<Resolution>? ConvertToResolutionList(object obj)
        {
            // A non-list value yields null, so SetValue removes the attribute. A list yields an
            // attribute even when filtering leaves it empty: {r1, "300dpi"} keeps only r1, and
            // {"a"} keeps nothing.
            if (obj is not System.Collections.IList ilist)
                return null;

            var rlist = new List<Resolution>();
            foreach (var o in ilist)
            {
                if (o is Resolution r)
                {
                    rlist.Add(r);
                }
            }

            return rlist;
        }

        public override string ToString() => string.Join(", ", Values);

        /// <summary>
        /// The null goes to the list constructor, giving an empty Values list.
        /// </summary>
        public static ResolutionListAttribute Prototype(string attrName, ValueTag tag=ValueTag.Resolution)
            => new(new AttributeMetadata(attrName, tag), null!);
    }
}
