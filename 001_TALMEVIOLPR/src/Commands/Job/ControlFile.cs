/*
 * Holds the ordered control lines of an LPR job control file: Parse turns received text into typed
 * lines and appends them, Write serializes them back to a stream, and ApplyToJob copies each
 * line's settings onto an LPRJob in list order.
 */
using System.Text;
using TALMEVIO.LPR.Commands.Job.ControlLines;

namespace TALMEVIO.LPR.Commands.Job;

public class ControlFile
{
    public List<ControlLine> Lines { get; private set; } = new List<ControlLine>();

    public void Write(Stream str_, Encoding enc_)
    {
        foreach (ControlLine cl in Lines) {
            cl.Write(str_, enc_);
        }
    }

    public void Parse(string lines_)
    {
        string[] l = lines_.Split(['\n'], StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in l) {
            if (string.IsNullOrEmpty(line)) continue;

            byte val = (byte)line[0];
            // Every defined type has a factory case, so CreateByType never returns null past this
            // check.
            if (!Enum.IsDefined<ControlLineType>((ControlLineType)val)) continue;

            ControlLine cl = ControlLine.CreateByType((ControlLineType)val)!;
            cl.ParseOperands(line.Substring(1));
            Lines.Add(cl);
        }
    }

    public void ApplyToJob(LPRJob job_)
    {
        foreach (ControlLine cl in Lines) {
            cl.Apply(job_);
        }
    }
}
