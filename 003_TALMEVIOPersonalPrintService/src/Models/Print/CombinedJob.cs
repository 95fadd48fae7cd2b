/*
 * Joins a VPSX job and a managed job that describe the same print job behind one IJob. Most
 * members read the VPSX side first and fall back to the managed side, while Submitted and Size
 * prefer the managed side. CombineWith fills in the halves as matching jobs arrive.
 */
using System;
using System.Linq;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
	public class CombinedJob : IJob
	{
		public ManagedJob ManagedJob { get; set; }
		public VPSX.VpsxPrintJob VpsxPrintJob { get; set; }

		public string PrinterName => VpsxPrintJob?.PrinterName ?? ManagedJob?.PrinterName;

		public string StatusDescription
		{
			get
			{
				if (this.IsLocalOnlyGatewayDsr())
				{
					return "No job status available from server";
				}
				return VpsxPrintJob?.StatusDescription ?? ManagedJob?.StatusMessage ?? ManagedJob?.Status.ToString();
			}
		}

		public string Document => VpsxPrintJob?.Document ?? ManagedJob?.Document;

		/// <summary>
		/// A VPSX page count of 0 is passed over, so VPSX 0 and managed 12 gives 12.
		/// </summary>
		public int Pages => (VpsxPrintJob?.Pages ?? 0) != 0 ? VpsxPrintJob.Pages : (ManagedJob?.Pages ?? 0);
		public int Copies => VpsxPrintJob?.Copies ?? (ManagedJob?.Copies ?? 1);
		public int PagesPrinted => VpsxPrintJob?.PagesPrinted ?? 0;

		public DateTimeOffset? Submitted => ManagedJob?.CreationTime ?? VpsxPrintJob?.Submitted;
		public long Size => ManagedJob?.FileSize ?? VpsxPrintJob?.Size ?? 0;
		public string UserName => VpsxPrintJob?.UserName ?? ManagedJob?.UserName;

		public bool IsCancelable
		{
			get
			{
				bool cancelableLocalPrintJob = (VpsxPrintJob != null);
				// A null ManagedJob matches no property pattern and lands on the discard, giving
				// false.
				bool cancelableManagedJob = ManagedJob switch
				{
					{ Status: PrintJobStatus.Error } => true,
					{ Status: PrintJobStatus.UserIntervention } => true,
					{ IsGatewayDsr: true } => true,
					_ => false
				};
				return cancelableLocalPrintJob || cancelableManagedJob;
			}
		}
		public bool IsRetryable => ManagedJob is
		{
			Status: PrintJobStatus.Error or PrintJobStatus.UserIntervention
		};
		public bool IsDownloadable => VpsxPrintJob?.IsDownloadable ?? false;
		public bool IsCurrentUserOwner => VpsxPrintJob?.IsCurrentUserOwner ?? true;
		public string GlobalId => VpsxPrintJob?.GlobalId ?? ManagedJob?.GlobalId;

		public string Origin => VpsxPrintJob?.Origin ?? (ManagedJob?.IsGatewayDsr == true ? "GTWYDSR" : null);

		public string Delegate => !string.IsNullOrEmpty(VpsxPrintJob?.Delegate) ? VpsxPrintJob.Delegate : (ManagedJob?.Delegates?.Any() == true ? string.Join(" ", ManagedJob.Delegates.Select(x => x.Identifier)) : null);

		public void CombineWith(IJob job)
		{
			switch (job)
			{
				case VPSX.VpsxPrintJob vpsxJob:
					VpsxPrintJob = vpsxJob;
					// Origin now reads the just-assigned VPSX job first, so this tests that job's
					// origin. Size then resolves to the managed file size when one is present and
					// is written back into the passed-in VPSX object.
					if (this.IsGatewayDsr())
					{
						VpsxPrintJob.Size = Size;
						if (ManagedJob != null) VpsxPrintJob.PageSize = ManagedJob.PaperSize;
					}
					break;
				case CombinedJob combinedJob:
					// Only null halves are filled, so halves already held win. Other IJob types
					// are ignored.
					VpsxPrintJob ??= combinedJob.VpsxPrintJob;
					ManagedJob ??= combinedJob.ManagedJob;
					break;
			}
		}
	}
}
