/*
 * Maps the active user list reply into an array of AULST_Struct records, one for each item element
 * under an unqualified UserList wrapper, and hands that array out through GetItems.
 */
using System;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class Server_ActiveUserListResponse : IArrayResponse<AULST_Struct>
    {
        /// <summary>
        /// IsNullable = false means a null entry in the array is written as no element at all,
        /// rather than as an item marked xsi:nil.
        /// </summary>
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public AULST_Struct[] UserList { get; set; }
        public AULST_Struct[] GetItems()
        {
            return UserList;
        }

    }
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class AULST_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Index { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UserRef { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SessionRef { get; set; }
        /// <summary>
        /// A nil StartTime element becomes null instead of failing to parse as a date.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public DateTime? StartTime { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IdleTime { get; set; }
    }

}
