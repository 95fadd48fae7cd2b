/*
 * Base for PCL6 commands, marking PDL as PCL6; subclasses supply the transforms that carry out the
 * command.
 */
using System.Collections.Generic;
using TALMEVIO.Policy.Enforcer.Serialization.PCL6.Transform;

namespace TALMEVIO.Policy.Enforcer.Commands.PCL6
{
    public abstract class PCL6Command : BaseCommand
    {
        public PCL6Command()
        {
            this.PDL = TALMEVIO.PDL.PDLType.PCL6;
        }

        public abstract List<IPCL6Transform> GetTransforms();
    }
}
