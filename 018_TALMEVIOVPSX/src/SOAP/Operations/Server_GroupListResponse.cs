/*
 * Maps the group list reply into GLST_Struct records read from item elements under an unqualified
 * GroupList wrapper, and returns them through GetItems.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class Server_GroupListResponse : IArrayResponse<GLST_Struct>
    {
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public GLST_Struct[] GroupList { get; set; }

        /// <summary>
        /// Returns the deserialized array itself, not a copy, so changes a caller makes to it show
        /// up in GroupList.
        /// </summary>
        public GLST_Struct[] GetItems()
        {
            return GroupList;
        }
    }
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class GLST_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Group { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description { get; set; }
        /// <summary>
        /// Read as an xs:boolean, so true, false, 1 and 0 are all accepted.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool ADGroup { get; set; }
    }
}
