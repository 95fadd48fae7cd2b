using System.Xml.Serialization;


namespace TALMEVIO.VPSX.SOAP.Operations;

/// <summary>
/// Common request fields for log browsing; optional integers are sent only when they are set.
/// </summary>
public class BaseLogBrowse : ISessionBasedRequest, IScrollableArrayRequest {
	public string? SessID {
		get;
		set;
	}

	/// <summary>
	/// Log filename.
	/// </summary>
	public string? LogFile {
		get;
		set;
	}

	/// <summary>
	/// 0, Scroll UP; -1, Scroll DOWN. Optional, default = 0.
	/// </summary>
	public int? Direction {
		get;
		set;
	}

	/// <summary>
	/// XmlSerializer calls this by naming convention, so a null Direction leaves the element out.
	/// </summary>
	public bool ShouldSerializeDirection() {
		return Direction != null;
	}

	/// <summary>
	/// First line to display, or record index to start at (up). If Direction is used to scroll, the starting line depends on value of 'Direction' parameter.
	/// </summary>
	public int StartLine {
		get;
		set;
	}

	/// <summary>
	/// Find Thread, optional, default = no filter.
	/// </summary>
	public string? Thread {
		get;
		set;
	}

	/// <summary>
	/// Find String, optional, default = no filter.
	/// </summary>
	public string? FindString {
		get;
		set;
	}

	/// <summary>
	/// Default = Entire Log.
	/// </summary>
	public int? FindStart {
		get;
		set;
	}

	/// <summary>
	/// A null FindStart is left out of the XML, so the server uses its default range.
	/// </summary>
	public bool ShouldSerializeFindStart() {
		return FindStart != null;
	}

	/// <summary>
	/// 1 Down, -1 UP.
	/// </summary>
	public int? FindDir {
		get;
		set;
	}

	/// <summary>
	/// A null FindDir is left out of the XML, so the server uses its default direction.
	/// </summary>
	public bool ShouldSerializeFindDir() {
		return FindDir != null;
	}

	/// <summary>
	/// Maximum number of log records to read and store in memory. The actual number of records returned by this method may be less than this number due to log record filtering.
	/// </summary>
	public int ArrayMax {
		get;
		set;
	}

	/// <summary>
	/// The number of records to scroll. This is an optional parameter with the following values:
	/// 1 - 99999 will scroll down the indicated number of records. 
	/// 0 - will scroll down the default number of records (currently 10).
	/// -1 - will scroll up the indicated number of records. 
	/// -2 - will scroll up the default number of records (currently 10). 
	/// </summary>
	[XmlIgnore]
	public int Scroll {
		// Scroll shares storage with StartLine, so setting one overwrites the other; it is
		// excluded from the XML to avoid a duplicate element.
		get => StartLine;
		set => StartLine = value;
	}
}
