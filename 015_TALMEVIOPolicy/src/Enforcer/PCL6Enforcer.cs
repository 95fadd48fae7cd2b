using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PCL6;
using TALMEVIO.Policy.Enforcer.Serialization.PCL6;
using TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform;
using TALMEVIO.PDL;
using System.Collections.Generic;
using System.IO;

namespace TALMEVIO.Policy.Enforcer
{
  /// <summary>
  /// Enforcer class for enforcing policies on PCLXL (PCL6) print files.
  /// </summary>
  public class PCL6Enforcer : PJLCapableEnforcer
  {
    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    public PCL6Enforcer() : base()
    {
      // Done.
    }

    /// <summary>
    /// Enforces the desired policies on the provided file metadata and options.
    /// The input and output boundaries exclude the PJL header portion of the files, if one exists.
    /// </summary>
    /// <param name="in_">The stream to serve as the PCL6 file input buffer.</param>
    /// <param name="out_">The stream to serve as the enforcement result output buffer.</param>
    /// <param name="commands_">The policy enforcement commands to enforce on the data stream.</param>
    public override void EnforcePostPJL(FileStream in_, FileStream out_, List<BaseCommand> commands_)
    {
      // With no commands, the rest of the stream is copied byte for byte from its current
      // position.
      if (commands_ == null || commands_.Count == 0)
      {
        Log.Debug("No PCL6 commands to enforce - Remainder of job will be copied as is.");
        in_.CopyTo(out_);
        return;
      }

      var transforms = new List<IPCL6Transform>();
      foreach (BaseCommand cmd in commands_)
      {
        // Non-PCL6 commands in the list are skipped.
        var PCL6cmd = cmd as PCL6Command;
        if (PCL6cmd != null)
        {
          PCL6cmd.LogCommandEnforcement();
          transforms.AddRange(PCL6cmd.GetTransforms());
        }
      }

      if (transforms.Count > 0)
      {
        // The transform consumes input from the current position; whatever it leaves unread is
        // copied below.
        PCL6DataStream.Transform(in_, out_, transforms);
      }

      // Copies any input left after the transform, or the whole remainder when there were no
      // transforms.
      in_.CopyTo(out_);
    }
  }
}
