/*
 * Job subcommand announcing a data file, whose operands give its byte length and a "dfA" name made
 * of a three-digit job number and the host.
 */
namespace TALMEVIO.LPR.Commands.Job;

public class ReceiveDataFile : JobSubCommand
{
    public long FileLength { get; set; }
    public int JobNumber { get; set; }
    public string? Host { get; set; }

    public ReceiveDataFile() : base(JobSubCommandType.ReceiveDataFile)
    {
    }


    public override string GetOperands()
    {
        // For FileLength 2048, JobNumber 42 and Host "srv" this yields "2048 dfA042srv".
        return $"{FileLength} dfA{JobNumber:D3}{Host}";
    }

    public override void ParseOperands(string operands_)
    {
        string[] parts = LPRUtils.SplitOperands(operands_, 2);

        if (parts.Length != 2 || parts[1].Length < (3 + 3 + 1))
        {
            throw new Exception("Invalid RECEIVE JOB DATA FILE command");
        }
        if (!long.TryParse(parts[0], out long newLength))
        {
            throw new Exception("Invalid length in RECEIVE JOB DATA FILE command");
        }
        if (!parts[1].StartsWith("dfA"))
        {
            throw new Exception("Missing required dfA in RECEIVE JOB DATA FILE command");
        }
        if (!int.TryParse(parts[1].AsSpan(3, 3), out int newjobno))
        {
            throw new Exception("Invalid job number in RECEIVE JOB DATA FILE command");
        }
        // Assigned only once every check passes.
        FileLength = newLength;
        JobNumber = newjobno;
        // Everything after the six-character prefix, minus trailing whitespace, is the host:
        // "dfA042srv" gives "srv".
        Host = parts[1].Substring(3 + 3).TrimEnd();
    }
}
