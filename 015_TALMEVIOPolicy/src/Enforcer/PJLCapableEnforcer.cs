using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PJL;
using TALMEVIO.PDL;
using System;
using System.Collections.Generic;
using System.IO;

namespace TALMEVIO.Policy.Enforcer
{
  /// <summary>
  /// Abstract class representing a policy enforcer that requires a PJL header prior to its data stream for successful policy enforcement.
  /// </summary>
  public abstract class PJLCapableEnforcer : IEnforcer
  {
    /// <summary>
    /// Enforces the desired policies on the provided file metadata and options.
    /// The input and output boundaries exclude the PJL header portion of the files, if one exists.
    /// </summary>
    /// <param name="in_">The stream to serve as the print file input buffer.</param>
    /// <param name="out_">The stream to serve as the enforcement result output buffer.</param>
    /// <param name="commands_">A list of policy commands to enforce on the file.</param>
    public abstract void EnforcePostPJL(FileStream in_, FileStream out_, List<BaseCommand> commands_);

    /// <summary>
    /// Gets a string with the PJL OVERRIDE that should be prepended to the print file
    /// to ensure policies are successfully enforced.
    /// </summary>
    public string PJL { get; private set; }

    /// <summary>
    /// Initializes a new instance of this class, setting the PJL member to an empty string.
    /// </summary>
    public PJLCapableEnforcer()
    {
      // Empty means no PJL header is written unless the input already had one.
      PJL = string.Empty;
    }

    /// <summary>
    /// Searches the given print file metadata for an existing PJL header. If one is found, the PJL member will be
    /// populated with the found PJL header, and any provided PJL commands will be appended to the PJL header (if 
    /// they require one). If no PJL header exists in the print file, the PJL member will be populted with the proper
    /// PJL header syntax for transitioning into the proper PDL type.
    /// 
    /// If pjlCapable_ is false (and no existing PJL header exists), the PJL member will remain unchanged. 
    /// </summary>
    /// <param name="infile_">The print file to modify PJL commands on.</param>
    /// <param name="commands_">The list of PJL commands to enforce on the print file.</param>
    /// <param name="pjlCapable_">Whether or not to add/modify any PJL in the print file.</param>
    public void PreparePJL(PDLMetadata infile_, List<PJLCommand> commands_, bool pjlCapable_)
    {
      bool generatePjlCmds = false;

      if (infile_.HasPJLHeader)
      {
        Log.Debug("File already has a PJL header");
        // Uses the cached header text when present, otherwise reads it from the file by its
        // recorded offsets.
        if (string.IsNullOrEmpty(infile_.PJLHeader))
        {
          PJL = ReadPJLHeader(infile_);
        }
        else
        {
          PJL = infile_.PJLHeader;
        }
        generatePjlCmds = true;
      }
      else
      {
        if (pjlCapable_)
        {
          Log.Debug("File does not have an existing PJL header, but printer is PJL capable");
          generatePjlCmds = true;
          // A file without PJL gets a JOB line and a language switch matching its data type; other
          // types get no header.
          switch (infile_.PDLType)
          {
            case PDLType.PCL:
              PJL = "@PJL JOB\n@PJL ENTER LANGUAGE=PCL\n";
              break;
            case PDLType.PCL6:
              PJL = "@PJL JOB\n@PJL ENTER LANGUAGE=PCLXL\n";
              break;
            case PDLType.PS:
              PJL = "@PJL JOB\n@PJL ENTER LANGUAGE=POSTSCRIPT\n";
              break;
            default:
              PJL = string.Empty;
              break;
          }
        }
        else
        {
          Log.Debug("File does not have an existing PJL header, but the printer is not PJL capable");
          // PJL commands are dropped because the printer cannot take a header.
          generatePjlCmds = false;
        }
      }

      // Generate PJL commands from policies
      if (generatePjlCmds && commands_ != null)
      {
        foreach (PJLCommand cmd in commands_)
        {
          cmd.LogCommandEnforcement();
          // Each command rewrites the whole header text in turn, so a later command sees earlier
          // changes.
          PJL = cmd.Apply(PJL);
        }
      }
    }

    /// <summary>
    /// Gets a bool indicating whether or not this enforcer requires commands to enforce on the data stream.
    /// </summary>
    /// <returns>True if this enforcer requires commands to enforce on the data stream, false otherwise.</returns>
    public bool NeedsCommands()
    {
      return true;
    }

    /// <summary>
    /// Enforces the desired policies on the provided file metadata and options.
    /// </summary>
    /// <param name="infile_">The print file PDL metadata.</param>
    /// <param name="output_">The location to write the policy-enforced print file to disk.</param>
    /// <param name="options_">Policy enforcement options for the given job.</param>
    /// <param name="commands_">A list of policy commands to enforce on the file.</param>
    public void Enforce(PDLMetadata infile_, string output_, EnforcementOption options_, List<BaseCommand> commands_)
    {
      using (FileStream inFile = File.Open(infile_.FilePath, FileMode.Open, FileAccess.Read))
      using (FileStream outFile = File.Open(output_, FileMode.Create, FileAccess.Write))
      {
        // The input buffer is not reset to the beginning - This is
        // because in most cases the PJL header does not change.

        // Copy original UEL to EOL sequence
        if (infile_.HasPJLHeader &&
            infile_.IdxPJLUniversalEndLang != 0)
        {
          // Copies the bytes before the universal exit sequence unchanged, leaving that sequence
          // for the writer below.
          while (inFile.Position < infile_.IdxPJLUniversalEndLang)
          {
            outFile.WriteByte((byte)inFile.ReadByte());
          }
        }

        // If we have a PJL header, seek to the beginning of the data stream
        if (infile_.HasPJLHeader)
        {
          // Skips the old header; the prepared PJL text replaces it.
          inFile.Seek(infile_.IdxBeginDataStream, SeekOrigin.Begin);
        }

        // Write PJL header and rest of file
        byte[] PJLEOL = Constants.PJL_UNIVERSAL_END_OF_LANGUAGE;
        // An input that had a header always gets one back, even if the prepared text is empty.
        bool writesPJLHeader = infile_.HasPJLHeader || !string.IsNullOrEmpty(PJL);
        if (writesPJLHeader)
        {
          outFile.Write(PJLEOL, 0, PJLEOL.Length);
          // Headers are encoded with HP Roman-8, the character set the header was read with.
          byte[] PJLHeaderBytes = new HPRoman8().GetBytes(PJL);
          outFile.Write(PJLHeaderBytes, 0, PJLHeaderBytes.Length);
          // A final newline keeps the last PJL line separate from the data stream.
          if (!(PJL.EndsWith("\n")))
          {
            outFile.WriteByte((byte)'\n');
          }
        }

        // Enforce Job Policy
        EnforcePostPJL(inFile, outFile, commands_);

        if (writesPJLHeader)
        {
          // Check if file ends with UEL
          try
          {
            // Read the last few bytes
            byte[] lastBytes = new byte[PJLEOL.Length];
            // Reads the original input's last bytes, not the output's, to decide whether a closing
            // sequence exists.
            inFile.Seek(lastBytes.Length * -1, SeekOrigin.End);
            if (inFile.Read(lastBytes, 0, lastBytes.Length) != lastBytes.Length)
            {
              Log.Warn("Could not verify that file ends with a PJL Universal EOL: Could not read " + lastBytes.Length + " bytes from end of file");
            }
            else if (AreEqual(lastBytes, PJLEOL))
            {
              Log.Debug("File already ends with a PJL Universal EOL");
            }
            else
            {
              // If there was no PJL header, we assume that the PJL commands we generated with
              // a beginning UEL also need an ending UEL.
              if (!infile_.HasPJLHeader)
              {
                Log.Debug("Adding PJL EOJ / EOL that did not exist in input file");
                outFile.Write(Constants.PJL_END_OF_JOB_WITH_EOLS, 0, Constants.PJL_END_OF_JOB_WITH_EOLS.Length);
              }
              else
              {
                // Else, there was an existing PJL header - Just append a EOL
                // Mac driver doesn't write ending UEL, but we need it for PJL validity
                Log.Debug("Adding PJL EOL that did not was not generated by driver");
                outFile.Write(PJLEOL, 0, PJLEOL.Length);
              }
            }
          }
          catch (Exception e)
          {
            // The trailer check is best effort; a failure is logged and the output is kept.
            Log.Warn("Could not verify that file ends with a PJL Universal EOL: " + e.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Performs a byte-by-byte comparison of the given arrays, returning true if all bytes are equal,
    /// false otherwise.
    /// </summary>
    /// <param name="array1">The first byte array to compare.</param>
    /// <param name="array2">The second byte array to compare.</param>
    /// <returns>True if the two given arrays are equal, false otherwise.</returns>
    private static bool AreEqual(byte[] array1, byte[] array2)
    {
      // Arrays of different length, or a null array, never compare equal.
      if (array1 == null || array2 == null || array1.Length != array2.Length)
      {
        return false;
      }

      for (int i = 0; i < array1.Length; ++i)
      {
        if (array1[i] != array2[i])
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Reads and returns the bytes representing the PJL header from the given print file metadata.
    /// </summary>
    /// <param name="metadata">The print file PDL metadata.</param>
    /// <returns>A string with the bytes representing a PJL header from the given print file.</returns>
    private static string ReadPJLHeader(PDLMetadata metadata)
    {
      string PJLHeader = string.Empty;
      // Offsets of -1, or an end not after the start, yield an empty header.
      if (metadata.IdxBeginPJLHeader != -1 &&
          metadata.IdxEndPJLHeader != -1 &&
          metadata.IdxEndPJLHeader > metadata.IdxBeginPJLHeader)
      {
        using (FileStream inFile = File.OpenRead(metadata.FilePath))
        {
          inFile.Seek(metadata.IdxBeginPJLHeader, SeekOrigin.Begin);
          // Example: a header from offset 9 to 120 reads 111 bytes.
          byte[] headerBuf = new byte[metadata.IdxEndPJLHeader - metadata.IdxBeginPJLHeader];
          inFile.Read(headerBuf, 0, headerBuf.Length);
          PJLHeader = new HPRoman8().GetString(headerBuf);
        }
      }
      return PJLHeader;
    }
  }
}
