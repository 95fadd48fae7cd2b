using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Null members are left out of the body; the group lists are sent as one string of quoted
    /// names.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_GetDesktopPrinters : ISessionBasedRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public string User { get; set; }
        [XmlElement] public string Terminal { get; set; }
        [XmlElement] public string IPAddr { get; set; }
        [XmlElement] public string UserADGroups { get; set; }
        [XmlElement] public string TermADGroups { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_GetDesktopPrintersResponse
    {
        [XmlArray(Form = XmlSchemaForm.Unqualified)]
        [XmlArrayItem(ElementName = "item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
        public VSPAPLST_Struct[] PrinterList { get; set; }
    }

    /// <summary>
    /// Type and Options carry the integer values of VSPA_ItemType and VSPA_ItemOptions.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_SetItem : ISessionBasedRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Item { get; set; }
        [XmlElement] public string Desc { get; set; }
        [XmlElement] public uint Options { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_SetItemResponse
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_RemoveItem : ISessionBasedRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Item { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_RemoveItemResponse
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_AddPrinter : ISessionBasedRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Item { get; set; }
        [XmlElement] public string PRT { get; set; }
        [XmlElement] public string VPSID { get; set; }
        [XmlElement] public bool Default { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_AddPrinterResponse
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_RemovePrinter : ISessionBasedRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Item { get; set; }
        [XmlElement] public string PRT { get; set; }
        [XmlElement] public string VPSID { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_RemovePrinterResponse
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_GetItems : ISessionBasedRequest, IScrollableArrayRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Find { get; set; }
        [XmlElement] public string Item { get; set; }
        [XmlElement] public int ArrayMax { get; set; }
        [XmlElement] public int Scroll { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_GetItemsResponse : IArrayResponse<VSPALST_Struct>
    {
        [XmlArray(Form = XmlSchemaForm.Unqualified)]
        [XmlArrayItem(ElementName = "item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
        public VSPALST_Struct[] ItemList { get; set; }
        public VSPALST_Struct[] GetItems() => ItemList;
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_GetPrinters : ISessionBasedRequest, IScrollableArrayRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Item { get; set; }
        [XmlElement] public string PRT { get; set; }
        [XmlElement] public string VPSID { get; set; }
        [XmlElement] public string Find { get; set; }
        [XmlElement] public int ArrayMax { get; set; }
        [XmlElement] public int Scroll { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_GetPrintersResponse : IArrayResponse<VSPAPLST_Struct>
    {
        [XmlArray(Form = XmlSchemaForm.Unqualified)]
        [XmlArrayItem(ElementName = "item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
        public VSPAPLST_Struct[] PrinterList { get; set; }
        public VSPAPLST_Struct[] GetItems() => PrinterList;
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_AddDesktopPrinter : ISessionBasedRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Item { get; set; }
        [XmlElement] public string URL { get; set; }
        [XmlElement] public bool Default { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_AddDesktopPrinterResponse
    {
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_RemoveDesktopPrinter : ISessionBasedRequest
    {
        [XmlElement] public string SessID { get; set; }
        [XmlElement] public int Type { get; set; }
        [XmlElement] public string Item { get; set; }
        [XmlElement] public string URL { get; set; }
    }

    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VSPA_RemoveDesktopPrinterResponse
    {
    }

    /// <summary>
    /// One printer granted to a user or terminal, read from an "item" element.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class VSPAPLST_Struct
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string PRT { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string URL { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string VPSID { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public bool IsDefault { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public bool IsGateway { get; set; }
    }

    /// <summary>
    /// One user or terminal entry, read from an "item" element.
    /// </summary>
    [XmlType(Namespace = "http://www.talmevio.com")]
    public class VSPALST_Struct
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Item { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int Type { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Desc { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public uint Options { get; set; }
    }
}
