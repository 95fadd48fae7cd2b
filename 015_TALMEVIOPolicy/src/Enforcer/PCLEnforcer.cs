using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PCL;
using TALMEVIO.PDL;
using System;
using System.Collections.Generic;
using System.IO;

namespace TALMEVIO.Policy.Enforcer
{
  /// <summary>
  /// Enforcer class for enforcing policies on PCL files.
  /// </summary>
  public class PCLEnforcer : PJLCapableEnforcer
  {
    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public PCLEnforcer() : base()
    {
      // Done.
    }

    /// <summary>
    /// Enforces the desired policies on the provided file metadata and options.
    /// The input and output boundaries exclude the PJL header portion of the files, if one exists.
    /// </summary>
    /// <param name="in_">The stream to serve as the PCL file input buffer.</param>
    /// <param name="out_">The stream to serve as the enforcement result output buffer.</param>
    /// <param name="commands_">The policy enforcement commands to enforce on the data stream.</param>
    public override void EnforcePostPJL(FileStream in_, FileStream out_, List<BaseCommand> commands_)
    {
      if (commands_ == null || commands_.Count == 0)
      {
        Log.Debug("No PCL commands to enforce - Remainder of job will be copied as is.");
        in_.CopyTo(out_);
        return;
      }

      // Read in the beginning of the file - this is where commands should go
      Log.Debug($"Reading {262144} bytes from the PCL data stream");
      // Only the first 256 KiB after the PJL header is searched and edited; later bytes pass
      // through unchanged.
      byte[] header = new byte[262144];
      int bytesRead = in_.Read(header, 0, header.Length);

      var addCommands = new List<byte[]>();
      // One flag per byte actually read, so a short file gives a shorter mask.
      var removePositions = new bool[bytesRead];

      // First: Process all commands
      foreach (BaseCommand cmd in commands_)
      {
        // Check if add 
        var addCmd = cmd as PCLAddCommand;
        if (addCmd != null)
        {
          addCmd.LogCommandEnforcement();
          addCommands.Add(addCmd.RawValue);
          continue;
        }

        // Check if remove
        var removeCmd = cmd as PCLRemoveCommand;
        if (removeCmd != null)
        {
          removeCmd.LogCommandEnforcement();

          // Perform pre-search here since we only need the command once.
          string loggableRemoveCommand = removeCmd.GetLoggableCommand();
          List<BufferRange> positions = removeCmd.FindRemoveRanges(header);

          if (positions == null || positions.Count == 0)
          {
            Log.Debug($"{loggableRemoveCommand} was not found in first {header.Length} bytes of PCL");
          }
          else
          {
            Log.Debug($"{loggableRemoveCommand} was found {positions.Count} time(s) in PCL");
            foreach (BufferRange rng in positions)
            {
              for (int curByte = 0; curByte < rng.Length; ++curByte)
              {
                // Overlapping ranges from several remove commands simply set the same flags again.
                removePositions[curByte + rng.BeginIndex] = true;
              }
            }
          }
        }
      }

      // Second: Insert Add commands
      int addIdx = -1;
      if (addCommands.Count > 0)
      {
        // Add commands are inserted at one position, in the order the commands were given.
        addIdx = PCLAddCommand.FindPCLInsertIndex(header);
      }

      // Third: Write header back to output
      for (int i = 0; i < bytesRead; ++i)
      {
        // Insert any add commands if that's where we are
        if (i == addIdx)
        {
          // We're at the beginning - Write a Reset command since there is none
          if (i == 0)
          {
            // An insert position of zero is treated as a stream with no reset, so one is written
            // before the added commands.
            Log.Debug("Adding missing PCL Reset");
            out_.Write(Constants.PCL_RESET, 0, Constants.PCL_RESET.Length);
          }

          foreach (byte[] buffer in addCommands)
          {
            out_.Write(buffer, 0, buffer.Length);
          }
          Log.Debug($"Inserted {addCommands.Count} PCL command(s) successfully");
        }

        // Insert the existing byte if it's not flagged for removal
        if (!removePositions[i])
        {
          out_.WriteByte(header[i]);
        }
      }

      // Finally: Write remainder of input file out - Note that this INCLUDES the search space,
      //    as we are operating on a stream
      in_.CopyTo(out_);
    }
  }
}
