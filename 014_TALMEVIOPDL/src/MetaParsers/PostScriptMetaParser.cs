/*
 * Identifies PostScript from its header text and derives duplex, paper size, color and page count
 * from its lines. PopulateMetadata runs one PostScriptParser over each buffered chunk until
 * ReadMore returns false; the parser hands every line and its section to ProcessLine, and the page
 * count is read from the parser at the end. ProcessLine reads %%BeginFeature settings by feature
 * name and otherwise scans for color keywords, so later lines can overwrite the paper size while
 * the duplex, monochrome and color flags are only ever turned on.
 */
using System.Threading.Tasks;
using TALMEVIO.PDL.PostScript;

namespace TALMEVIO.PDL.MetaParsers
{
  public class PostScriptMetaParser : ILanguageMetadataParser
  {
    public const string BeginFeatureString = "%%BeginFeature:";

    public PDLType PDLType => PDLType.PS;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // The second test accepts a header that follows leading data, provided it begins a new line.
      return BoolTask.From(
        text.StartsWith("%!PS") ||
        text.Contains("\n%!PS-Adobe-3.0"));
    }

    public async Task PopulateMetadata(PDLMetadata metadata, PDLParseState state)
    {
      PostScriptParser parser = new PostScriptParser()
      {
        LineHandler = (section, line) =>
        {
          ProcessLine(section, line, metadata);
        },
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

      // The page count is taken from the parser after the last chunk and replaces any earlier
      // value.
      metadata.Pages = parser.PageCount;
    }

    private static void ProcessLine(PostScriptSection section, string line, PDLMetadata metadata)
    {
      if (line.StartsWith(BeginFeatureString))
      {
        // Splitting into at most two tokens keeps inner spaces in the setting; for example
        // "%%BeginFeature: *PageSize A4" yields feature "*PageSize" and setting "A4".
        string[] tokens = line.Substring(BeginFeatureString.Length).Trim().Split(new char[] { ' ', '\t' }, 2, System.StringSplitOptions.RemoveEmptyEntries);

        // A bare prefix with nothing after it is ignored.
        if (tokens.Length == 0)
        {
          return;
        }

        string featureName = tokens[0];

        string settingValue = (tokens.Length > 1) ? tokens[1] : string.Empty;
        bool hasSettingValue = settingValue.Length > 0;

        switch (featureName)
        {
          // Strict PPD-based PostScript
          case "*Duplex":
            // Comparisons are case-sensitive, so only the exact value None, or no value at all,
            // leaves duplex unset.
            if (hasSettingValue && !"None".Equals(settingValue))
            {
              metadata.IsDuplex = true;
            }

            break;

          // Adobe Content-Manager-Specific
          case "duplex":
            if (hasSettingValue && !"off".Equals(settingValue))
            {
              metadata.IsDuplex = true;
            }

            break;

          // Strict PPD-based PostScript, Adobe Content-Manager-Specific
          case "*PageSize":
            if (hasSettingValue)
            {
              // Values are uppercased, so "letter" becomes "LETTER", and a later *PageSize line
              // overwrites an earlier one.
              metadata.PaperSize = settingValue?.ToUpperInvariant();
            }

            break;

          // Strict PPD-based PostScript
          case "*PageRegion":
            if (hasSettingValue && string.IsNullOrEmpty(metadata.PaperSize))
            {
              // NOTE: According to PPD spec version 4.3, PageSize should be selected before PageRegion
              // UNLESS PageRegion was set first during document setup (outside of any page description).
              //
              // Since we do not differentiate sections, we reverse the priority, with PageSize winning
              // over PageRegion, regardless of order encountered in the file.
              metadata.PaperSize = settingValue?.ToUpperInvariant();
            }

            break;

          // Adobe Content-Manager-Specific
          case "documentsize":
            if (hasSettingValue)
            {
              // documentsize also overwrites any paper size set so far, including one taken from
              // *PageSize.
              metadata.PaperSize = settingValue?.ToUpperInvariant();
            }

            break;

          // Strict PPD-based PostScript
          case "*ColorModel":
            // Only the exact value Gray marks monochrome; any other non-empty value marks color.
            if (hasSettingValue && "Gray".Equals(settingValue))
            {
              metadata.IsMonochrome = true;
            }
            else if (hasSettingValue)
            {
              metadata.HasColor = true;
            }

            break;

          // Adobe Content-Manager-Specific
          case "colorbw":
            // Only the exact value blackandwhite marks monochrome; any other non-empty value marks
            // color.
            if (hasSettingValue && "blackandwhite".Equals(settingValue))
            {
              metadata.IsMonochrome = true;
            }
            else if (hasSettingValue)
            {
              metadata.HasColor = true;
            }

            break;
        }
      }
      else
      {
        // Adobe PostScript Content-Manager specific
        if (line.Contains("ProcessColorModel"))
        {
          // A line naming ProcessColorModel marks monochrome when DeviceGray also appears on it,
          // and color otherwise.
          if (line.Contains("DeviceGray"))
          {
            metadata.IsMonochrome = true;
          }
          else
          {
            metadata.HasColor = true;
          }
        }
        // Otherwise, scan for key symbols in actual rendering operations
        else if (
          section == PostScriptSection.PageSetup ||
          section == PostScriptSection.PageContent)
        {
          // Matching is by substring on PageSetup and PageContent lines only; setcolorspace counts
          // only when /DeviceRGB or /DeviceCMYK appears on the same line.
          if (line.Contains("setrgbcolor") ||
            line.Contains("sethsbcolor") ||
            line.Contains("setcmykcolor") ||
            (line.Contains("setcolorspace") && (line.Contains("/DeviceRGB") || line.Contains("/DeviceCMYK"))))
          {
            metadata.HasColor = true;
          }
        }
      }
    }
  }
}
