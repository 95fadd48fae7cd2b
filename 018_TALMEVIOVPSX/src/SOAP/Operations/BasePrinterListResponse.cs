/*
 * Generic reply that reads a PrtList array of TStruct plus three int counters and returns the
 * array through GetItems.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    public class BasePrinterListResponse<TStruct> : IArrayResponse<TStruct>
    {
        /// <summary>
        /// This reads an unqualified PrtList element whose children are each named item.
        /// </summary>
        [XmlArray(Form=XmlSchemaForm.Unqualified)]
        [XmlArrayItem("item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
        public TStruct[] PrtList { get; set; }
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public int FirstPrt{ get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int LastPrt { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int TotalPrt { get; set; }

        /// <summary>
        /// Returns the PrtList array itself, not a copy, so changes made to it show in the
        /// response.
        /// </summary>
        public TStruct[] GetItems()
        {
            return PrtList;
        }
    }
}
