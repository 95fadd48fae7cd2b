/*
 * Parses the text header of a PCL XL stream one byte at a time. The header is an optional run of
 * leading bytes, a binary format indicator '(' or ')', a space, then class name, class number and
 * revision separated by semicolons, with optional further fields, ending at a line feed. Each
 * field has a length limit. Any overrun or misplaced byte moves the parser to Invalid, and it
 * stays there. The indicator that was read is later compared with host endianness to decide
 * whether bytes must be swapped.
 */
using System;
using System.Text;

namespace TALMEVIO.PDL.PCL6;

public class PCL6StreamHeader
{
	/// <summary>
	/// Counts only the bytes skipped before the indicator, for comparison with
	/// NumBytesToAllowBeforeFormatIndicator.
	/// </summary>
	private int _bytesBeforeFormatIndicator = 0;
	private ParseState _state = ParseState.SearchingForBinaryFormatIndicator;
	/// <summary>
	/// Collects the bytes of the field being read. It is replaced with a new list after each field
	/// is stored.
	/// </summary>
	private List<byte> _hdrbytes = new(64); // adequate for any known types

	internal enum ParseState
	{
		SearchingForBinaryFormatIndicator,
		ReadingHeaderSeparator,
		ReadingClassName,
		ReadingClassNumber,
		ReadingClassRevision,
		ReadingAdditionalFields,
		Done,
		Invalid,
	}

	public PCL6StreamHeader()
	{
		// Default before any header has been read: ')' on a little-endian host and '(' otherwise.
		this.BinaryFormatIndicator = BitConverter.IsLittleEndian ? (byte)')' : (byte)'('; // usually client endianness
		this.StreamClassName = null;
		this.ProtocolClassNumber = null;
		this.ProtocolClassRevision = null;
		this.AdditionalFields = new();
	}

	public int NumBytesToAllowBeforeFormatIndicator { get; set; } = 32;
	public int MaxClassNameLength { get; set; } = 128;
	public int MaxClassNumberLength { get; set; } = 6;
	public int MaxClassRevisionLength { get; set; } = 6;
	public byte BinaryFormatIndicator { get; set; }
	public string? StreamClassName { get; set; }
	public string? ProtocolClassNumber { get; set; }
	public string? ProtocolClassRevision { get; set; }
	public List<string> AdditionalFields { get; private set; }

	public bool NeedsByteSwap()
	{
		// True when the indicator and the host disagree. On a little-endian host, '(' returns true
		// and ')' returns false; on a big-endian host the results are reversed.
		return !((BinaryFormatIndicator == (byte)')') == BitConverter.IsLittleEndian);
	}

	public bool IsDone => _state == ParseState.Done;
	public bool IsInvalid => _state == ParseState.Invalid;

	/// <returns>
	/// False if parsing failed and the caller should stop trying
	/// </returns>
	public bool ReadByte(byte b)
	{
		switch (this._state)
		{
			case ParseState.SearchingForBinaryFormatIndicator:
				if (b == '\'') // ascii, probably invalid file
				{
					_state = ParseState.Invalid;
					return false;
				}
				if (b == '(' || b == ')')
				{
					this.BinaryFormatIndicator = b;
					_state = ParseState.ReadingHeaderSeparator;
					return true;
				}
				// otherwise, don't do anything, just continue
				_bytesBeforeFormatIndicator++;
				// With the default limit of 32, up to 32 other bytes may come before the
				// indicator, and the 33rd makes the header invalid.
				if (_bytesBeforeFormatIndicator > NumBytesToAllowBeforeFormatIndicator)
				{
					_state = ParseState.Invalid;
					return false;
				}
				return true;
			case ParseState.ReadingHeaderSeparator:
				if (b != 0x20)
				{
					_state = ParseState.Invalid;
					return false;
				}
				else
				{
					_state = ParseState.ReadingClassName;
					return true;
				}
			case ParseState.ReadingClassName:
				switch (b)
				{
					case 10: // no stream class name!
						_state = ParseState.Invalid;
						return false;
					case (byte)';':
						_state = ParseState.ReadingClassNumber;
						this.StreamClassName = Encoding.UTF8.GetString(_hdrbytes.ToArray());
						_hdrbytes = new();
						return true;
					default:
						_hdrbytes.Add(b);
						// The check comes after the Add, so exactly MaxClassNameLength bytes are
						// allowed. With the default of 128, byte 129 fails.
						if (_hdrbytes.Count > MaxClassNameLength)
						{
							_state = ParseState.Invalid;
							return false;
						}
						return true;
				}
			case ParseState.ReadingClassNumber:
				switch (b)
				{
					case 10: // no class number?
						_state = ParseState.Invalid;
						return false;
					case (byte)';':
						_state = ParseState.ReadingClassRevision;
						this.ProtocolClassNumber = Encoding.UTF8.GetString(_hdrbytes.ToArray());
						_hdrbytes = new();
						return true;
					default:
						_hdrbytes.Add(b);
						if (_hdrbytes.Count > MaxClassNumberLength)
						{
							_state = ParseState.Invalid;
							return false;
						}
						return true;
				}
			case ParseState.ReadingClassRevision:
				switch (b)
				{
					case 10: // end
						_state = ParseState.Done;
						this.ProtocolClassRevision = Encoding.UTF8.GetString(_hdrbytes.ToArray());
						_hdrbytes = new();
						return true;
					// A semicolon after the revision means extra fields follow before the closing
					// line feed.
					case (byte)';':
						_state = ParseState.ReadingAdditionalFields;
						this.ProtocolClassRevision = Encoding.UTF8.GetString(_hdrbytes.ToArray());
						_hdrbytes = new();
						return true;
					default:
						_hdrbytes.Add(b);
						if (_hdrbytes.Count > MaxClassRevisionLength)
						{
							_state = ParseState.Invalid;
							return false;
						}
						return true;
				}
			case ParseState.ReadingAdditionalFields:
				switch (b)
				{
					case 10:
						_state = ParseState.Done;
						if (_hdrbytes.Count != 0)
						{
							this.AdditionalFields.Add(Encoding.UTF8.GetString(_hdrbytes.ToArray()));
						}
						return true;
					case (byte)';':
						// Empty fields, such as two semicolons in a row, are skipped rather than
						// added as empty strings.
						if (_hdrbytes.Count != 0)
						{
							this.AdditionalFields.Add(Encoding.UTF8.GetString(_hdrbytes.ToArray()));
							_hdrbytes = new();
						}
						return true;
					default:
						_hdrbytes.Add(b);
						// Each extra field is limited by MaxClassNameLength rather than by a limit
						// of its own.
						if (_hdrbytes.Count > MaxClassNameLength)
						{
							_state = ParseState.Invalid;
							return false;
						}
						return true;
				}
			case ParseState.Invalid:
			default:
				return false;
		}
	}
}
