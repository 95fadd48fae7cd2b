/*
 * Merges new jobs into an existing job list; because it returns void, its result can only show as
 * changes to the lists passed in.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public  interface IJobCombiner
    {
        void CombineJobs(List<IJob> existingJobs, List<IJob> newJobs);
    }
}
