/*
 * Base for PCL commands: it tags each command for PCL jobs and requires a log-ready form of the
 * command.
 */
using System;using System.Collections.Generic;using System.Text;
using TALMEVIO.PDL;
namespace TALMEVIO.Policy.Enforcer.Commands.PCL
{
    public abstract class PCLCommand : BaseCommand
    {
        public PCLCommand()
        {
            this.PDL = TALMEVIO.PDL.PDLType.PCL;
        }

        public abstract string GetLoggableCommand();

        
    }
}
