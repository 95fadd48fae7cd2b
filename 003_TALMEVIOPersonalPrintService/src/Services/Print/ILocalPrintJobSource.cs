/*
 * Lists local print jobs for a printer and pauses, restarts, resumes or deletes one LocalPrintJob;
 * all of these calls are synchronous.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public interface ILocalPrintJobSource
    {
        IEnumerable<LocalPrintJob> GetJobs(string printer);
        void PauseJob(LocalPrintJob job);
        void RestartJob(LocalPrintJob job);
        void ResumeJob(LocalPrintJob job);
        void DeleteJob(LocalPrintJob job);
    }
}
