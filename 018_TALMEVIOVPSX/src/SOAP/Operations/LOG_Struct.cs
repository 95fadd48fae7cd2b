using System.Xml.Schema;
using System.Xml.Serialization;


namespace TALMEVIO.VPSX.SOAP.Operations;

/// <summary>
/// A log record.
/// </summary>
[XmlType(Namespace = "http://www.talmevio.com")]
public class LOG_Struct {
	/// <summary>
	/// The log record line number.
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public int Line {
		// Log line number, matching the numbering used by FirstLine and LastLine.
		get;
		set;
	}

	/// <summary>
	/// The log record type.
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public int Type {
		// A raw integer; no enum is mapped to it here.
		get;
		set;
	}

	/// <summary>
	/// The log record information.
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public string Record {
		get;
		set;
	}
}
