/*
 * Merges a newly fetched batch of jobs into an existing list in place, pairing each existing job
 * with the first new job it matches. Matched new jobs are folded into a CombinedJob or dropped,
 * and only unmatched new jobs are appended at the end.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Services.Print;

/// <inheritdoc />
public class JobCombiner :IJobCombiner
{
    public void CombineJobs(List<IJob> existingJobs, List<IJob> newJobs)
    {
        // Working copy of the leftovers. Matched jobs are removed from it, so newJobs itself stays
        // untouched and is still searched for each existing job.
        var newJobs2 = newJobs.ToList();
        for (int i = 0; i < existingJobs.Count; i++)
        {
            var existingJob = existingJobs[i];
            
            if (existingJob is null)
            {
                continue;
            }

            var newJob = newJobs.FirstOrDefault(x => existingJob.IsMatch(x));

            if (newJob != null)
            {
                newJobs2.Remove(newJob);
            }

            if (newJob is null)
            {
                continue;
            }



            // A matching local job leaves the existing entry as it is. A matching job of any type
            // not handled below is dropped the same way.
            if (newJob is LocalPrintJob)
            {
                continue;
            }

            if (newJob is CombinedJob combinedJob)
            {
                combinedJob.CombineWith(existingJob);
                existingJobs[i] = combinedJob;
            }
            else if (newJob is VpsxPrintJob)
            {
                if (existingJob is CombinedJob cj2)
                {
                    cj2.CombineWith(newJob);
                }
                else
                {
                    var cj3 = new CombinedJob();
                    cj3.CombineWith(newJob);
                    cj3.CombineWith(existingJob);
                    existingJobs[i] = cj3;
                }
            }


            
        }

        existingJobs.AddRange(newJobs2);
    }
}
