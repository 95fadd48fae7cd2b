/*
 * Represents one parsed PCL XL operator, the attributes collected before it and any embedded data
 * after it. An undefined operator byte becomes Unknown, and RawID keeps the byte.
 */
using TALMEVIO.PDL.PCL6.Values;

namespace TALMEVIO.PDL.PCL6;

public class PCL6Operation
{
	public PCL6OperatorID ID { get; set; }
	public byte RawID { get; set; }
	public List<PCL6Attribute>? Attributes { get; set; }
	public IPCL6EmbeddedDataValue? Data { get; set; } 

	public PCL6Operation() {}

	public PCL6Operation(byte operation, List<PCL6Attribute>? attributes)
	{
		this.RawID = operation;
		this.Attributes = attributes;
		this.Data = null;
		if (Enum.IsDefined(typeof(PCL6OperatorID), RawID))
		{
			this.ID = (PCL6OperatorID)RawID;
		}
		else
		{
			this.ID = PCL6OperatorID.Unknown;
		}
	}
}
