namespace TALMEVIO.VPSX.SOAP;


/// <summary>
/// Represents a user or terminal.
/// </summary>
public class VSPA_Item {
	/// <summary>
	/// Gets or sets a value indicating whether this item represents a user or terminal.
	/// </summary>
	public VSPA_ItemType Type {
		// Defaults to Terminal, so a caller that never sets Type acts on a terminal, not a user.
		get;
		set;
	} = VSPA_ItemType.Terminal;

	/// <summary>
	/// Gets or sets the ID of a user or terminal.
	/// </summary>
	public string? Id {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the user or terminal description.
	/// </summary>
	public string? Description {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets user or terminal options.
	/// </summary>
	public VSPA_ItemOptions Options {
		get;
		set;
	}
}
