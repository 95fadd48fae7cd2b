/*
 * Reply with a location count and an unqualified item list of locations, each one a name with a
 * Child flag.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPS_GetLocationsResponse : IArrayResponse<LCLST_Struct>
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public int LocCount { get; set; }
        [XmlArray(Form = System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem(ElementName = "item", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public LCLST_Struct[] Locations { get; set; }
        /// <summary>
        /// Returns Locations unchanged; LocCount is a separate field and is never checked against
        /// the array length here.
        /// </summary>
        public LCLST_Struct[] GetItems() => Locations;
    }
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class LCLST_Struct
    {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public string Loc { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public bool Child { get; set; }
    }
}
