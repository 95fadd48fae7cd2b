/*
 * Helpers over IJob: size formatting, matching of jobs seen from different sources, sorting and
 * origin tests. IsMatch reaches the typed halves of a job through GetVpsxJob, GetManagedJob and
 * GetLocalJob. Its checks run in a fixed order, and an earlier decisive check overrides all later
 * ones.
 */
using TALMEVIO.PersonalPrint.Service.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
	public static class IJobExtensions
	{
		public static string GetSizeAsString(this IJob job)
		{
			double kiloSize;
			string metric;

			if (job.Size >= 1024 * 1024 * 1024)
			{
				metric = "GB";
				// Shifting by 20 gives whole megabytes, and the division below turns them into
				// gigabytes: 3,221,225,472 bytes becomes 3072, then "3 GB". The other branches
				// shift by 10 or not at all, so the same division yields MB or KB.
				kiloSize = job.Size >> 20;
			}
			else if (job.Size >= 1024 * 1024)
			{
				metric = "MB";
				kiloSize = job.Size >> 10;
			}
			else if (job.Size >= 99)
			{
				metric = "KB";
				kiloSize = job.Size;
			}
			else if (job.Size < 0)
			{
				return "INVALID";
			}
			else
			{
				return $"{job.Size} B";
			}
			kiloSize /= 1024.0;

			return kiloSize.ToString("0.## ", CultureInfo.InvariantCulture) + metric;
		}

		// The goal here is to roughly match jobs, right now the criteria are:
		// It's not the same job, it's a VPSX and an RDS job
		// Document name matches
		// Within 5 seconds of each other
		// Size is within 2K if both jobs aren't 0
		public static bool IsMatch(this IJob thisJob, IJob otherJob)
		{
			if (thisJob == null || otherJob == null)
			{
				return false;
			}

			// shortcuts
			if (!string.IsNullOrEmpty(thisJob.GlobalId) && !string.IsNullOrEmpty(otherJob.GlobalId))
			{
				// When both ids are set they alone decide, even if every other field differs.
				return thisJob.GlobalId.Equals(otherJob.GlobalId, StringComparison.OrdinalIgnoreCase);
			}

			var localVpsxJob = thisJob.GetVpsxJob();
			var otherVpsxJob = otherJob.GetVpsxJob();
			if (!string.IsNullOrEmpty(localVpsxJob?.IppUri))
			{
				if (!string.IsNullOrEmpty(otherVpsxJob?.IppUri) && localVpsxJob.IppUri.Equals(otherVpsxJob.IppUri, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			ManagedJob managedJob = thisJob.GetManagedJob();
			ManagedJob managedOtherJob = otherJob.GetManagedJob();
			if (managedJob?.Id != null)
			{
				if (managedOtherJob?.Id != null && managedJob.Id.Equals(managedOtherJob.Id))
				{
					return true;
				}
			}

			// they're same type, therefore will be the same type exclusively
			if (thisJob.GetType() == otherJob.GetType())
			{
				// Two jobs of the same runtime type never match unless an id check above matched.
				return false;
			}

			if (thisJob.Document?.Equals(otherJob.Document, System.StringComparison.Ordinal) != true)
			{
				return false;
			}

			// A VPSX job still spooling and a managed job still submitting or retrying match on
			// document name alone, before any time or size check.
			if ((localVpsxJob ?? otherVpsxJob)?.StatusDescription == "Spooling"
				&& (managedJob ?? managedOtherJob)?.StatusMessage is "Submitting" or "Retrying")
			{
				return true;
			}

			if (!thisJob.Submitted.HasValue || !otherJob.Submitted.HasValue
											|| Math.Abs((thisJob.Submitted.Value.ToUniversalTime() - otherJob.Submitted.Value.ToUniversalTime()).TotalSeconds) > 5)
			{
				return false;
			}

			var lower = thisJob.GetLocalJob();
			var higher = otherJob.GetLocalJob();

			// lower and higher are null unless the job is a LocalPrintJob, and null != 0 holds, so
			// only a LocalPrintJob with Size 0 lifts the limit. 10,000 and 11,000 bytes pass,
			// while 10,000 and 13,000 fail.
			if (Math.Abs(otherJob.Size - thisJob.Size) >= 1024 * 2 && lower?.Size != 0 && higher?.Size != 0)
			{
				return false;
			}

			return true;
		}

		public static VPSX.VpsxPrintJob GetVpsxJob(this IJob thisJob)
		{
			return thisJob switch
			{
				VPSX.VpsxPrintJob vpsxJob => vpsxJob,
				CombinedJob combinedJob => combinedJob.VpsxPrintJob,
				_ => null
			};
		}

		public static ManagedJob GetManagedJob(this IJob thisJob)
		{
			return (thisJob as CombinedJob)?.ManagedJob;
		}

		public static LocalPrintJob GetLocalJob(this IJob thisJob)
		{
			return thisJob as LocalPrintJob;
		}

		public static IEnumerable<IJob> SortJobs(this List<IJob> source, JobSortMethod sortMethod)
		{
			IEnumerable<IJob> sortedJobs = source;
			switch (sortMethod)
			{
				case JobSortMethod.PrintTimeOldest:
					// Jobs without a Submitted value sort before dated ones here and after them in
					// the descending orders. The query is deferred and reads the list when
					// enumerated.
					sortedJobs = sortedJobs.OrderBy(j => j.Submitted);
					break;
				case JobSortMethod.DocumentName:
					sortedJobs = sortedJobs
						.OrderBy(j => j.Document)
						.ThenByDescending(j => j.Submitted);
					break;
				case JobSortMethod.PrintTimeNewest:
				default:
					sortedJobs = sortedJobs.OrderByDescending(j => j.Submitted);
					break;
			}
			return sortedJobs;
		}

		public static bool IsGatewayDsr(this IJob job)
		{
			return "GTWYDSR".Equals(job.Origin, StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsLocalOnlyGatewayDsr(this IJob job)
		{
			return job != null && job.IsGatewayDsr() && job.GetVpsxJob() == null;
		}

		public static bool IsDirectSecureRelease(this IJob job)
		{
			// Unlike IsGatewayDsr, this also accepts the PULLSVC origin.
			var origin = job.Origin;
			return "GTWYDSR".Equals(origin, StringComparison.OrdinalIgnoreCase)
				|| "PULLSVC".Equals(origin, StringComparison.OrdinalIgnoreCase);
		}
	}
}
