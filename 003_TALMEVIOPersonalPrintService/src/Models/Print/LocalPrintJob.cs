/*
 * Holds a print job copied field by field from a Win32 print Job. It has no id or origin and
 * reports itself as neither cancelable, retryable nor downloadable.
 */
using TALMEVIO.Win32.Print;
using System;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
	public class LocalPrintJob : IJob
	{
		public LocalPrintJob() { }

		[SupportedOSPlatform("windows")]
		public LocalPrintJob(Job j)
		{
			PrinterName = j.Printer;
			JobId = j.Id;
			// The platform status is mapped to the shared PrintJobStatus values.
			Status = PrintJobStatusExtensions.ToGeneric(j.Status);
			StatusDescription = j.StatusDescription;
			Document = j.Document;
			Pages = (int)j.TotalPages;
			// A job without a device mode counts as one copy.
			Copies = j.DeviceMode?.Copies ?? 1;
			PagesPrinted = (int)j.PagesPrinted;
			Size = j.Size;
			UserName = j.UserName;
			// The offset is taken from the DateTime's Kind: zero for UTC, the local offset
			// otherwise.
			Submitted = new DateTimeOffset(j.Submitted);
		}

		public string PrinterName { get; set; }
		public uint JobId { get; set; }
		public PrintJobStatus Status { get; set; }
		public string StatusDescription { get; set; }
		public string Document { get; set; }
		public int Pages { get; set; }
		public int Copies { get; set; }
		public int PagesPrinted { get; set; }
		public DateTimeOffset? Submitted { get; set; }
		public long Size { get; set; }
		public string UserName { get; set; }

		public bool IsCancelable => false;
		public bool IsRetryable => false;
		public bool IsDownloadable => false;

		public string Delegate => null;
		public bool IsCurrentUserOwner => true;
		public string GlobalId => null;
		public string Origin => null;
	}
}
