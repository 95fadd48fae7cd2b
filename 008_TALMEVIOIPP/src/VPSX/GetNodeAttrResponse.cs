using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.VPSX.Version;

namespace TALMEVIO.IPP.VPSX
{
    public class GetNodeAttrResponse : Response
    {
        /// <summary>
        /// Each property reads and writes a named vpsx text attribute in the operation attribute
        /// set.
        /// </summary>
        public string TCPAccessPoint { get { return OperationAttributes.GetText("vpsx-tcpaccesspoint"); } set { OperationAttributes.SetValue("vpsx-tcpaccesspoint", value); } }

        public string TCPHost { get { return this.OperationAttributes.GetText("vpsx-tcphost"); } set { OperationAttributes.SetValue("vpsx-tcphost", value); } }

        public VpsxVersion VpsxFixLevel
        {
            // Builds a new VpsxVersion from the stored text on every read.
            get { return new VpsxVersion(OperationAttributes.GetText("vpsx-fix-level")); }
            // Stored as the hex form given by ToHexString, the same text the getter parses back.
            set { this.OperationAttributes.SetValue("vpsx-fix-level", value.ToHexString()); }
        }

        public VpsxVersion VpsxFixLevelLowest
        {
            get { return new VpsxVersion(this.OperationAttributes.GetText("vpsx-fix-level-lowest")); }
            set { OperationAttributes.SetValue("vpsx-fix-level-lowest", value.ToHexString()); }
        }

        /// <summary>
        /// For a system that is part of a 'Network Load Balanced' group (NLB), indicates the hostname of the other/next node in the set.
        /// The final node in the set gives the name of the original.
        /// (e.g. if there are two nodes A and B, A=>B, B=>A)
        /// </summary>
        public string NLBOtherNode1 { get { return this.OperationAttributes.GetText("vpsx-nlbonode1"); } set { OperationAttributes.SetValue("vpsx-nlbonode1", value); } }
        /// <summary>
        /// The access point, host and fix level of node 1 sit in separate attributes named with the
        /// "vpsx-nlbonode1-" prefix.
        /// </summary>
        public string NLBOtherNode1TcpAccessPoint { get { return this.OperationAttributes.GetText("vpsx-nlbonode1-tcpaccesspoint"); } set { OperationAttributes.SetValue("vpsx-nlbonode1-tcpaccesspoint", value); } }
        public string NLBOtherNode1TcpHost { get { return this.OperationAttributes.GetText("vpsx-nlbonode1-tcphost"); } set { OperationAttributes.SetValue("vpsx-nlbonode1-tcphost", value); } }
        /// <summary>
        /// The node fix level is kept as raw text, not parsed into a VpsxVersion like VpsxFixLevel.
        /// </summary>
        public string NLBOtherNode1FixLevel { get { return this.OperationAttributes.GetText("vpsx-nlbonode1-fixlevel"); } set { OperationAttributes.SetValue("vpsx-nlbonode1-fixlevel", value); } }

        /// <summary>
        /// For a system that is part of a 'Network Load Balanced' group (NLB), indicates the hostname of the other/next node in the set.
        /// The final node in the set gives the name of the original.
        /// (e.g. if there are two nodes A and B, A=>B, B=>A)
        /// </summary>
        public string NLBOtherNode2 { get { return this.OperationAttributes.GetText("vpsx-nlbonode2"); } set { OperationAttributes.SetValue("vpsx-nlbonode2", value); } }
        /// <summary>
        /// Node 2 follows the same naming pattern as node 1.
        /// </summary>
        public string NLBOtherNode2TcpAccessPoint { get { return this.OperationAttributes.GetText("vpsx-nlbonode2-tcpaccesspoint"); } set { OperationAttributes.SetValue("vpsx-nlbonode2-tcpaccesspoint", value); } }
        public string NLBOtherNode2TcpHost { get { return this.OperationAttributes.GetText("vpsx-nlbonode2-tcphost"); } set { OperationAttributes.SetValue("vpsx-nlbonode2-tcphost", value); } }
        public string NLBOtherNode2FixLevel { get { return this.OperationAttributes.GetText("vpsx-nlbonode2-fixlevel"); } set { OperationAttributes.SetValue("vpsx-nlbonode2-fixlevel", value); } }

        /// <summary>
        /// For a system that is part of a 'Network Load Balanced' group (NLB), indicates the hostname of the other/next node in the set.
        /// The final node in the set gives the name of the original.
        /// (e.g. if there are two nodes A and B, A=>B, B=>A)
        /// </summary>
        public string NLBOtherNode3 { get { return this.OperationAttributes.GetText("vpsx-nlbonode3"); } set { OperationAttributes.SetValue("vpsx-nlbonode3", value); } }
        /// <summary>
        /// Node 3 follows the same naming pattern as node 1.
        /// </summary>
        public string NLBOtherNode3TcpAccessPoint { get { return this.OperationAttributes.GetText("vpsx-nlbonode3-tcpaccesspoint"); } set { OperationAttributes.SetValue("vpsx-nlbonode3-tcpaccesspoint", value); } }
        public string NLBOtherNode3TcpHost { get { return this.OperationAttributes.GetText("vpsx-nlbonode3-tcphost"); } set { OperationAttributes.SetValue("vpsx-nlbonode3-tcphost", value); } }
        public string NLBOtherNode3FixLevel { get { return this.OperationAttributes.GetText("vpsx-nlbonode3-fixlevel"); } set { OperationAttributes.SetValue("vpsx-nlbonode3-fixlevel", value); } }

        /// <summary>
        /// For a system that is part of a 'Network Load Balanced' group (NLB), indicates the hostname of the other/next node in the set.
        /// The final node in the set gives the name of the original.
        /// (e.g. if there are two nodes A and B, A=>B, B=>A)
        /// </summary>
        public string NLBOtherNode4 { get { return this.OperationAttributes.GetText("vpsx-nlbonode4"); } set { OperationAttributes.SetValue("vpsx-nlbonode4", value); } }
        /// <summary>
        /// Node 4 follows the same naming pattern as node 1.
        /// </summary>
        public string NLBOtherNode4TcpAccessPoint { get { return this.OperationAttributes.GetText("vpsx-nlbonode4-tcpaccesspoint"); } set { OperationAttributes.SetValue("vpsx-nlbonode4-tcpaccesspoint", value); } }
        public string NLBOtherNode4TcpHost { get { return this.OperationAttributes.GetText("vpsx-nlbonode4-tcphost"); } set { OperationAttributes.SetValue("vpsx-nlbonode4-tcphost", value); } }
        public string NLBOtherNode4FixLevel { get { return this.OperationAttributes.GetText("vpsx-nlbonode4-fixlevel"); } set { OperationAttributes.SetValue("vpsx-nlbonode4-fixlevel", value); } }

        /// <summary>
        /// For a system that is part of a 'Network Load Balanced' group (NLB), indicates the hostname of the other/next node in the set.
        /// The final node in the set gives the name of the original.
        /// (e.g. if there are two nodes A and B, A=>B, B=>A)
        /// </summary>
        public string NLBOtherNode5 { get { return this.OperationAttributes.GetText("vpsx-nlbonode5"); } set { OperationAttributes.SetValue("vpsx-nlbonode5", value); } }
        /// <summary>
        /// Node 5 is the last; a group larger than five nodes has no further properties here.
        /// </summary>
        public string NLBOtherNode5TcpAccessPoint { get { return this.OperationAttributes.GetText("vpsx-nlbonode5-tcpaccesspoint"); } set { OperationAttributes.SetValue("vpsx-nlbonode5-tcpaccesspoint", value); } }
        public string NLBOtherNode5TcpHost { get { return this.OperationAttributes.GetText("vpsx-nlbonode5-tcphost"); } set { OperationAttributes.SetValue("vpsx-nlbonode5-tcphost", value); } }
        public string NLBOtherNode5FixLevel { get { return this.OperationAttributes.GetText("vpsx-nlbonode5-fixlevel"); } set { OperationAttributes.SetValue("vpsx-nlbonode5-fixlevel", value); } }

        /// <summary>
        /// Default (with no parameters) constructor that avoids the need to create an attribute set unless you want to set up custom attributes.
        /// </summary>
        public GetNodeAttrResponse() : base(new GetNodeAttrResponseOperationAttrs())
        {
        }

        /// <summary>
        /// Declares text prototypes for every vpsx attribute the properties above use, so they
        /// decode as text without a language tag.
        /// </summary>
        private sealed class GetNodeAttrResponseOperationAttrs : OperationAttributeSet
        {
            public GetNodeAttrResponseOperationAttrs() : base(null, null)
            {
                RegisterPrototypes(_prototypes);
            }
            /// <summary>
            /// The attribute names here must match the keys the properties use exactly, or a value
            /// is stored under one name and read under another.
            /// </summary>
            private static IAttribute[] _prototypes =
            {

            TextAttribute.Prototype("vpsx-tcpaccesspoint", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-tcphost", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-fix-level", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-fix-level-lowest", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode1", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode1-tcpaccesspoint", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode1-tcphost", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode1-fixlevel", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode2", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode2-tcpaccesspoint", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode2-tcphost", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode2-fixlevel", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode3", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode3-tcpaccesspoint", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode3-tcphost", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode3-fixlevel", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode4", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode4-tcpaccesspoint", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode4-tcphost", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode4-fixlevel", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode5", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode5-tcpaccesspoint", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode5-tcphost", ValueTag.TextNoLang),
            TextAttribute.Prototype("vpsx-nlbonode5-fixlevel", ValueTag.TextNoLang),


            };

        };
    }
}
