using System.Text;

namespace TALMEVIO.PDL.PCL6;

/// <summary>
/// Writes a binary PCL XL stream: the stream header, then each operation as its attributes (value
/// followed by attribute ID) and the operator byte, with any embedded data after it. Multi-byte
/// values are written in the byte order the stream header declares.
/// </summary>
public class PCL6StreamWriter
{
	private readonly Stream _output;
	private bool _byteSwap;

	/// <summary>
	/// byteSwap writes multi-byte values in the other byte order than this machine's; writing a
	/// stream header replaces it with the order that header declares.
	/// </summary>
	public PCL6StreamWriter(Stream output, bool byteSwap)
	{
		ArgumentNullException.ThrowIfNull(output, nameof(output));
		_output = output;
		_byteSwap = byteSwap;
	}

	/// <summary>
	/// Writes e.g. ") HP-PCL XL;2;1;Comment\n": binding, space, class name, class number,
	/// revision and any additional fields, separated by ';' and ended by LF.
	/// </summary>
	public void Write(PCL6StreamHeader header)
	{
		ArgumentNullException.ThrowIfNull(header, nameof(header));

		var sb = new StringBuilder();
		sb.Append(header.StreamClassName).Append(';')
			.Append(header.ProtocolClassNumber).Append(';')
			.Append(header.ProtocolClassRevision);
		foreach (string field in header.AdditionalFields)
		{
			sb.Append(';').Append(field);
		}
		sb.Append('\n');

		WriteByte(header.BinaryFormatIndicator);
		WriteByte(0x20);
		Write(Encoding.UTF8.GetBytes(sb.ToString()));

		// Values that follow use the byte order the header declares.
		_byteSwap = header.NeedsByteSwap();
	}

	/// <summary>
	/// Writes the attribute list, then the operator byte, then (if asked) the embedded data.
	/// </summary>
	public void Write(PCL6Operation op, bool includeEmbeddedData)
	{
		ArgumentNullException.ThrowIfNull(op, nameof(op));

		if (op.Attributes != null)
		{
			foreach (PCL6Attribute attr in op.Attributes)
			{
				attr.Value?.Write(this);
				if (attr.RawID <= byte.MaxValue)
				{
					WriteByte((byte)PCL6DataType.attr_ubyte);
					WriteByte((byte)attr.RawID);
				}
				else
				{
					WriteByte((byte)PCL6DataType.attr_uint16);
					WriteValueBytes(BitConverter.GetBytes((ushort)attr.RawID));
				}
			}
		}

		WriteByte(op.RawID);

		if (includeEmbeddedData && op.Data != null)
		{
			op.Data.Write(this);
		}
	}

	/// <summary>
	/// Writes a 4-byte embedded data length (the one that follows the 0xFA tag).
	/// </summary>
	public void Write(int length)
	{
		WriteValueBytes(BitConverter.GetBytes(length));
	}

	public void Write(byte[] data)
	{
		ArgumentNullException.ThrowIfNull(data, nameof(data));
		_output.Write(data, 0, data.Length);
	}

	public void WriteByte(byte b)
	{
		_output.WriteByte(b);
	}

	/// <summary>
	/// Writes a value given in this machine's byte order in the stream's byte order.
	/// </summary>
	internal void WriteValueBytes(byte[] nativeBytes)
	{
		ByteSwapper.SwapIfNeeded(_byteSwap ? PCL6Options.ByteSwap : PCL6Options.None, nativeBytes);
		Write(nativeBytes);
	}
}
