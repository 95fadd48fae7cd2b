/*
 * Holds one PCL XL attribute as a raw numeric ID, the matching PCL6AttributeID when the enum
 * defines it, and a value object. CreateValue builds the empty value object for a data type tag so
 * the parser can feed it bytes. Array, XY and box types become container values whose
 * UnderlyingType names the element type, and boxes are built from XY pairs.
 */
using TALMEVIO.PDL.PCL6.Values;

namespace TALMEVIO.PDL.PCL6;

public class PCL6Attribute
{
	public PCL6AttributeID ID { get; set; }
	/// <summary>
	/// Holds the number read from the stream, including IDs the enum does not define.
	/// </summary>
	public int RawID { get; set; }
	public IPCL6Value? Value { get; set; }

	public PCL6Attribute()	{}

	/// <summary>
	/// An ID byte the enum does not define leaves ID at its default value, so callers that check
	/// the ID should compare RawID as well.
	/// </summary>
	public PCL6Attribute(byte attrId)
	{
		this.RawID = attrId;
		if (Enum.IsDefined(typeof(PCL6AttributeID), this.RawID))
		{
			this.ID = (PCL6AttributeID)this.RawID;
		}
		this.Value = null;
	}

	public PCL6Attribute(PCL6AttributeID attrId)
	{
		this.RawID = (int)attrId;
		this.ID = attrId;
		this.Value = null;
	}

	/// <summary>
	/// The parser uses this constructor when a data type tag arrives. The value is created first,
	/// and RawID and ID are filled in later, once the attribute ID bytes that follow the value have
	/// been read. Value is null for any tag CreateValue does not map.
	/// </summary>
	public PCL6Attribute(PCL6DataType valueType)
	{
		this.Value = valueType.CreateValue();
	}
}

public static class PCL6DataTypeExtensions
{
	/// <summary>
	/// Returns a new, empty value on each call, so each attribute gets its own reader state. For
	/// example, real32_box yields a PCL6Box over real32_xy, and each of those XY values reads
	/// real32 components. Any tag not listed in the switch yields null.
	/// </summary>
	public static IPCL6Value? CreateValue(this PCL6DataType dataType)
	{
		return dataType switch
		{
			PCL6DataType.attr_ubyte => new PCL6AttrUByteValue(),
			PCL6DataType.attr_uint16 => new PCL6AttrUInt16Value(),
			PCL6DataType.embedded_data_length => new PCL6EmbeddedDataValue(),
			PCL6DataType.embedded_data_length_byte => new PCL6EmbeddedDataByteLengthValue(),
			PCL6DataType.real32 => new PCL6Real32Value(),
			PCL6DataType.real32_array => new PCL6Array()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.real32
			},
			PCL6DataType.real32_box => new PCL6Box()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.real32_xy
			},
			PCL6DataType.real32_xy => new PCL6XY()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.real32
			},
			PCL6DataType.sint16 => new PCL6Int16Value(),
			PCL6DataType.sint16_array => new PCL6Array()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.sint16
			},
			PCL6DataType.sint16_box => new PCL6Box()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.sint16_xy
			},
			PCL6DataType.sint16_xy => new PCL6XY()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.sint16
			},
			PCL6DataType.sint32 => new PCL6Int32Value(),
			PCL6DataType.sint32_array => new PCL6Array()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.sint32
			},
			PCL6DataType.sint32_box => new PCL6Box()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.sint32_xy
			},
			PCL6DataType.sint32_xy => new PCL6XY()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.sint32
			},
			PCL6DataType.ubyte => new PCL6UByteValue(),
			PCL6DataType.ubyte_array => new PCL6Array()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.ubyte
			},
			PCL6DataType.ubyte_box => new PCL6Box()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.ubyte_xy
			},
			PCL6DataType.ubyte_xy => new PCL6XY()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.ubyte
			},
			PCL6DataType.uint16 => new PCL6UInt16Value(),
			PCL6DataType.uint16_array => new PCL6Array()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.uint16
			},
			PCL6DataType.uint16_box => new PCL6Box()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.uint16_xy
			},
			PCL6DataType.uint16_xy => new PCL6XY()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.uint16
			},
			PCL6DataType.uint32 => new PCL6UInt32Value(),
			PCL6DataType.uint32_array => new PCL6Array()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.uint32
			},
			PCL6DataType.uint32_box => new PCL6Box()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.uint32_xy
			},
			PCL6DataType.uint32_xy => new PCL6XY()
			{
				DataType = dataType,
				UnderlyingType = PCL6DataType.uint32
			},
			_ => null
		};
	}
}
