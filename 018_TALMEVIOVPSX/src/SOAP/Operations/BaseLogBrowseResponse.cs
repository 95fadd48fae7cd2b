using System.Xml.Schema;
using System.Xml.Serialization;


namespace TALMEVIO.VPSX.SOAP.Operations;

/// <summary>
/// Elements are unqualified, so they are matched by local name without a namespace.
/// </summary>
public class BaseLogBrowseResponse {
	/// <summary>
	/// The number of log records returned.
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public int Result {
		// May be lower than ArrayMax because filtering can drop records.
		get;
		set;
	}
	
	/// <summary>
	/// The actual log file name.
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public string LogFile {
		get;
		set;
	}

	/// <summary>
	/// The first line number of the log file that is being displayed.
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public int FirstLine {
		get;
		set;
	}

	/// <summary>
	/// The last line number of the log file that is being displayed.
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public int LastLine {
		get;
		set;
	}

	/// <summary>
	/// The total number of records in the log (The total count may change if someone is writing to the log while the read operations are in progress.)
	/// </summary>
	[XmlElement(Form = XmlSchemaForm.Unqualified)]
	public int TotalLines {
		// Can change between calls while the log is being written.
		get;
		set;
	}

	/// <summary>
	/// An array of return values which contains the actual log entries.
	/// </summary>
	/// <seealso cref="LOG_Struct" />
	[XmlArray(Form = XmlSchemaForm.Unqualified)]
	[XmlArrayItem(ElementName = "item", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
	public LOG_Struct[] LogRecs {
		// May be null when the response carries no records element.
		get;
		set;
	}
}
