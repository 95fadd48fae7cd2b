namespace TALMEVIO.PDL.PCL;

/// <remarks>
/// Also sometimes referred to as three-character printer commands, since
/// they are 3 bytes long.
/// </remarks>
public class PCLTwoCharacterSequence : AbstractPCLSequence
{
	public char Operation { get; set; }

	protected override string GetSequenceWithoutEscape() => Operation.ToString();

	/// <summary>
	/// 'E' is the printer reset command.
	/// </summary>
	public bool IsResetCommand => Operation == 'E';
}
