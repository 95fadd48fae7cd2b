/*
 * Detects PCL by finding an escape character in the first 1024 text characters and parsing from
 * there until a qualifying escape sequence appears. PopulateMetadata feeds each buffered chunk
 * from PDLParseState into one PCLParser, asking for more data until ReadMore returns false, and
 * passes every sequence to ProcessSequence to collect duplex, monochrome, paper size, color and
 * copy count.
 */
using System;
using System.Threading.Tasks;
using TALMEVIO.PDL.PCL;

namespace TALMEVIO.PDL.MetaParsers
{
  public class PCLMetaParser : ILanguageMetadataParser
  {
    public PDLType PDLType => PDLType.PCL;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      bool sequenceFound = false;

      // The text index is reused below as the buffer offset, and Math.Min keeps the search count
      // within short texts.
      int index = text.IndexOf('\x1B', 0, Math.Min(1024, text.Length));

      if (index == -1)
      {
        // No ESCAPE found, cannot be PCL
        return BoolTask.From(false);
      }

      PCLParser parser = new PCLParser()
      {
        SequenceHandler = (seq) =>
        {
          if (seq is PCLParameterizedSequence parm)
          {
            if (parm.IsPJLUniversalEndOfLanguage)
            {
              // This is a UEL and doesn't count as a signal that it's PCL
              return false;
            }

            sequenceFound = true;
            return true;
          }

          if (seq is PCLTwoCharacterSequence twoChar)
          {
            switch (twoChar.Operation)
            {
              // Only two-character sequences with operation 9, = or E count; other two-character
              // sequences leave the flag unset.
              case '9':
              case '=':
              case 'E':
                sequenceFound = true;
                return true;
            }

            return true;
          }

          return true;
        },
        InvalidParameterizedCharacterHandler = (b) =>
        {
          return true;
        }
      };

      // Parsing starts at the first escape, so leading non-PCL bytes are skipped.
      parser.Process(buffer, index, buffer.Length - index);

      return BoolTask.From(sequenceFound);
    }

    public async Task PopulateMetadata(PDLMetadata metadata, PDLParseState state)
    {
      PCLParser parser = new PCLParser()
      {
        SequenceHandler = (seq) =>
        {
          ProcessSequence(seq, metadata);

          return false;
        }
      };

      while (true)
      {
        state.ProcessBuffer(
          (buffer, offset, count) => parser.Process(buffer, offset, count));

        if (!(await state.ReadMore()))
        {
          break;
        }
      }

      // The page count is read from the parser after all data is processed and replaces any
      // earlier value.
      metadata.Pages = parser.PagesFound;
    }

    internal static void ProcessSequence(AbstractPCLSequence seq, PDLMetadata metadata)
    {
      if (seq is PCLParameterizedSequence parm)
      {
        // The else-if chain means one sequence sets at most one field, checked in the order
        // duplex, monochrome, paper size, color, copies.
        if (parm.IsDuplexCommand)
        {
          metadata.IsDuplex = true;
        }
        else if (parm.IsMonochromeCommand)
        {
          metadata.IsMonochrome = true;
        }
        else if (VpsxPageSize.TryGet(parm, out var size))
        {
          metadata.PaperSize = size.Description;
        }
        else if (parm.IsColorCommand)
        {
          // This is not very robust because it might be commented out or otherwise not valid in context.
          metadata.HasColor = true; // Even a setting of monochrome will allow this to be true
        }
        else if (parm.IsCopiesCommand)
        {
          // Non-numeric copy values are ignored and the largest count wins, so copy settings of 2,
          // 5 and 1 leave Copies at 5.
          if (Int32.TryParse(parm.Value, out int copies))
          {
            metadata.Copies = Math.Max(metadata.Copies, copies);
          }
        }
      }
    }
  }
}
