/*
 * Decodes a PCL XL byte stream incrementally. The header is read first through PCL6StreamHeader.
 * After that, each byte is classified as an attribute data type tag, an operator byte or an
 * embedded data tag. Attributes read between operators collect in a list that is handed to the
 * next operation, and embedded data is attached to the operation just seen. Process can take
 * successive chunks because all partial progress lives in fields, and any handler can stop parsing
 * by returning true.
 */
using System;
using TALMEVIO.Logging;
using TALMEVIO.PDL.PCL6.Values;

namespace TALMEVIO.PDL.PCL6;

/// <summary>
/// Parser for PCL 6 streams. Parsing will continue after the end of session
/// to make use of files that contain more than one session in them.
/// </summary>
public class PCL6Parser
{
	private readonly PCL6StreamHeader _header;
	private readonly ILogger _logger;
	private ParserState _state;
	/// <summary>
	/// The attribute whose value is being read. Its ID bytes follow the value in the stream, so it
	/// is kept here across several states.
	/// </summary>
	private PCL6Attribute? _lastAttr; // to add attr value to
	private IPCL6AttributeIdValue? _lastAttrId; // to add id to attr
	private PCL6Operation? _lastOperation;
	private List<PCL6Attribute> _attributes = new();
	/// <summary>
	/// Flags passed into every value reader. ByteSwap is added once the header shows that the
	/// stream's byte order differs from the host's.
	/// </summary>
	private PCL6Options _opts;

	public PCL6Parser(int bytesToAllowBeforeFormatIndicator = 32)
	{
		_header = new PCL6StreamHeader()
		{
			NumBytesToAllowBeforeFormatIndicator = bytesToAllowBeforeFormatIndicator
		};
		_logger = Log.GetLogger<PCL6Parser>();
	}

	public bool ReadEmbeddedData
	{
		get => _opts.HasFlag(PCL6Options.ReadEmbeddedData);
		set => _opts = value ? _opts | PCL6Options.ReadEmbeddedData : _opts & ~PCL6Options.ReadEmbeddedData;
	}

	/// <summary>
	/// Called after the header has been successfully parsed.
	/// Return true to end parsing.
	/// </summary>
	public Func<PCL6StreamHeader, bool>? HeaderHandler { get; set; }
	public Func<PCL6Operation, bool>? OperationHandler { get; set; }
	public Func<IPCL6EmbeddedDataValue, bool>? EmbeddedDataHandler { get; set; }

	public bool IsAtEndOfSession => _state == ParserState.EndOfSession;

	/// <summary>
	/// Returns how far into the chunk parsing got, counted from offset. It returns count when the
	/// whole chunk was used, and i when a handler stopped parsing or the stream was invalid. After
	/// EndSession it returns i + 1, so the terminating operator counts as consumed.
	/// </summary>
	public int Process(byte[] buffer, int offset, int count)
	{
		ArgumentNullException.ThrowIfNull(buffer, nameof(buffer));
		if (buffer.Length == 0 || count == 0)
		{
			return 0;
		}
		if (offset < 0)
		{
			throw new ArgumentException("Starting offset must be zero or greater");
		}
		if (offset >= buffer.Length)
		{
			throw new ArgumentException("Starting offset must be less than buffer length");
		}
		if (offset + count > buffer.Length)
		{
			throw new ArgumentException("Offset + count exceeds buffer length");
		}

		// Once EndSession has been seen, later calls on this instance consume nothing.
		if (IsAtEndOfSession)
		{
			return 0;
		}

		byte b;
		int i;
		for (i = 0; i < count; i++)
		{
			b = buffer[offset + i];

			switch (_state)
			{
				case ParserState.ReadingHeader:
				{
					// if we find the binary format indicator,
					// skip the header
					_header.ReadByte(b);
					// A failed header is detected through IsInvalid rather than through the return
					// value of ReadByte.
					if (_header.IsInvalid)
					{
						return i;
					}

					if (_header.IsDone)
					{
						if (this.HeaderHandler?.Invoke(_header) == true)
						{
							return i;
						}

						_state = ParserState.SearchingForTag;
						if (_header.NeedsByteSwap())
						{
							_opts |= PCL6Options.ByteSwap;
						}
					}

					break;
				}
				case ParserState.SearchingForTag:
				{
					// Embedded data belongs to the operator before it, so a data tag with no
					// earlier operation is treated as a stream error.
					if (b == 0xFA || b == 0xFB)
					{
						if (_lastOperation == null)
						{
							// error in stream
							_logger.Warn("Invalid PCL-XL stream: Embedded data found before any operation");
							return i;
						}

						_lastOperation.Data = b == 0xFA ? new PCL6EmbeddedDataValue() : new PCL6EmbeddedDataByteLengthValue();
						_state = ParserState.ReadingEmbeddedData;
					}
					else if (b >= 0xc0 && Enum.IsDefined(typeof(PCL6DataType), b))
					{
						var dataType = (PCL6DataType)b;
						_lastAttr = new PCL6Attribute(dataType);
						_attributes.Add(_lastAttr);
						_state = ParserState.ReadingAttributeValue;
					}
					else if (b > 0x40 && b <= 0xBA)
					{
						// The operation keeps the current list itself. That is why a new list is
						// allocated below instead of clearing this one.
						_lastOperation = new PCL6Operation(b, _attributes);

						// just call op handler and let user do their thing
						if (this.OperationHandler?.Invoke(_lastOperation) == true)
						{
							return i;
						}

						_attributes = new List<PCL6Attribute>();

						if (_lastOperation.ID == PCL6OperatorID.EndSession)
						{
							_state = ParserState.EndOfSession;
							return i + 1;
						}
					}
					// if we don't know what to make of it, the caller is on their own
					break;
				}
				case ParserState.ReadingAttributeValue:
				{
					if (_lastAttr == null)
					{
						throw new InvalidOperationException("Cannot read an attribute until an attribute data type tag has been encountered");
					}
					// The value object tracks how many bytes it still needs, so a value split
					// across two chunks resumes here on the next call.
					_ = _lastAttr.Value!.ReadNext(b, _opts);
					if (_lastAttr.Value.IsInvalid)
					{
						_logger.Warn("Cannot parse PCL-XL stream due to invalid attribute");
						return i;
					}
					if (_lastAttr.Value.IsDoneReading)
					{
						_state = ParserState.ReadingAttributeIdType;
					}

					break;
				}
				case ParserState.ReadingAttributeIdType:
				{
					if (_lastAttr == null)
					{
						throw new InvalidOperationException("Cannot read an attribute until an attribute data type tag has been encountered");
					}
					// 0xf8 and 0xf9 choose a byte-sized or a 16-bit reader for the attribute ID.
					switch (b)
					{
						case 0xf8:
							_lastAttrId = new PCL6AttrUByteValue();
							_state = ParserState.ReadingAttributeId;
							break;
						case 0xf9:
							_lastAttrId = new PCL6AttrUInt16Value();
							_state = ParserState.ReadingAttributeId;
							break;
						default:
							// shouldn't ever get here since there are only two types for this
							_logger.Warn($"Cannot parse PCL-XL stream due to invalid attribute ID type tag ({b})");
							return i;
					}
					break;
				}
				case ParserState.ReadingAttributeId:
				{
					if (_lastAttr == null || _lastAttrId == null)
					{
						throw new InvalidOperationException("Cannot read an attribute ID until both an attribute data type tag and ID type tag have been encountered");
					}

					_ = _lastAttrId.ReadNext(b, _opts);
					if (_lastAttrId.IsDoneReading)
					{
						// An ID the enum lacks is kept only in RawID, as in the byte constructor
						// of PCL6Attribute.
						_lastAttr.RawID = _lastAttrId.GetRawAttributeID();
						if (Enum.IsDefined(typeof(PCL6AttributeID), _lastAttr.RawID))
						{
							_lastAttr.ID = (PCL6AttributeID)_lastAttr.RawID;
						}
						_state = ParserState.SearchingForTag;
					}

					break;
				}
				case ParserState.ReadingEmbeddedData:
				{
					if (_lastOperation?.Data == null)
					{
						// parsing failure by the app
						throw new InvalidOperationException("Cannot read embedded data unless an embedded data type tag was found after an operator");
					}
					// The embedded data reader may take many bytes at once, and subtracting one
					// offsets the loop's own increment. For example, if it consumes 10 bytes
					// starting at i = 5, i becomes 14 and the loop moves on to 15, the first
					// unread byte.
					int consumed = _lastOperation.Data.Read(buffer, offset + i, count - i, _opts);
					i += consumed - 1;
					if (_lastOperation.Data.IsInvalid)
					{
						_logger.Warn("Cannot parse PCL-XL stream due to invalid embedded data");
						return i;
					}

					// Until the data is complete the state stays the same, so the next chunk
					// continues reading the same embedded block.
					if (_lastOperation.Data.IsDoneReading)
					{
						if (this.EmbeddedDataHandler?.Invoke(_lastOperation.Data) == true)
						{
							return i;
						}
						_state = ParserState.SearchingForTag;
					}
					break;
				}

				case ParserState.EndOfSession:
				default:
					return i;
			}
		}

		return i;
	}

	/// <summary>
	/// Testing interface.
	/// </summary>
	public static PCL6Operation ReadOperation(byte[] buffer, int offset, int count)
	{
		var oper = new PCL6Operation()
		{
			ID = PCL6OperatorID.Unknown,
			RawID = 255,
		};
		var parser = new PCL6Parser(32)
		{
			OperationHandler = (o) =>
			{
				oper = o;
				return true;
			},
			_state = ParserState.SearchingForTag
		};
		parser.Process(buffer, offset, count);
		return oper;
	}

	internal enum ParserState
	{
		ReadingHeader,
		SearchingForTag,
		ReadingAttributeValue,
		ReadingAttributeIdType,
		ReadingAttributeId,
		ReadingEmbeddedData,
		EndOfSession,
	}
}
