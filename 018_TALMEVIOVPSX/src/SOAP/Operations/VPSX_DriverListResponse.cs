/*
 * Maps the reply to a driver list call. The reply carries the Drivers count, a Scroll value, a
 * VPSXURL string and a DrvList array. Each "item" child of DrvList becomes one PDRV_Struct.
 * GetItems returns that array as-is, so IArrayResponse callers see the same entries. Child
 * elements are unqualified, so they are read without the talmevio namespace that the root element
 * carries.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

[XmlRoot(Namespace = "http://www.talmevio.com")]
public class VPSX_DriverListResponse : IArrayResponse<PDRV_Struct>
{
    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int Drivers { get; set; }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int Scroll { get; set; }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string VPSXURL { get; set; }
    
    /// <summary>
    /// XmlSerializer leaves this null when the reply has no DrvList element, and GetItems passes
    /// that null on, so callers must check for it.
    /// </summary>
    [XmlArray(Form = XmlSchemaForm.Unqualified)]
    [XmlArrayItem(ElementName = "item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
    public PDRV_Struct[] DrvList { get; set; }

    public PDRV_Struct[] GetItems()
    {
        return DrvList;
    }
}

/// <summary>
/// One printer driver entry, serialized as an "item" element inside DrvList.
/// </summary>
[XmlType(Namespace = "http://www.talmevio.com")]
public class PDRV_Struct
{
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Model { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Manufacturer { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Options { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Version { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Platform { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string InstallVersions { get; set; }
    /// <summary>
    /// Unsigned, so a negative value in the reply fails deserialization.
    /// </summary>
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public uint DriverOptions { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Language { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string UserID { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Host { get; set; }
    /// <summary>
    /// Not nullable, unlike LastLogon in the user list: a missing element leaves default(DateTime).
    /// </summary>
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public DateTime UploadTime { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public int Size { get; set; }
    [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Key { get; set; }
}
