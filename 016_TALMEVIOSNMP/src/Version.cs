namespace TALMEVIO.SNMP
{
	/// <summary>
	/// SNMP message versions, with the values carried in the message's version field.
	/// </summary>
	public enum Version
	{
		V1 = 0,
		V2c = 1,
		V3 = 3
	}
}
