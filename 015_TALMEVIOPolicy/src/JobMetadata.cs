/*
 * Carries the attributes of one print job that rule conditions test. It starts from neutral
 * defaults: empty strings, one copy, one page, unknown data type and letter paper. It is stamped
 * with the local day and time when it is constructed, so time-based conditions see when the object
 * was built, not when it is later read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TALMEVIO.PDL;
using TALMEVIO.Policy.Extensions;

namespace TALMEVIO.Policy
{
	public class JobMetadata : IJobMetadata
	{
		public string OSPrinterName { get; set; }
		public string PrinterName { get; set; }
		public string Document { get; set; }
		public string UserName { get; set; }
		public string DomainUser { get; set; }
		public string UserPrincipal { get; set; }
		public string Driver { get; set; }
		public int Copies { get; set; }
		public bool IsDuplex { get; set; }
		public bool IsColor { get; set; }
		public bool IsEconomode { get; set; }
		public long FileSize { get; set; }
		public int Pages { get; set; }
		public string DataType { get; set; }
		public string Comment { get; set; }
		public string Location { get; set; }
		
		public int TotalPages { get; set; }
		public string PaperSize { get; set; }

		public DayOfWeekFlag DayOfWeek { get; set; }
		public int TimeOfDay { get; set; } //total seconds since midnight
		public List<string> UserGroups { get; set; }
		
		public PDLType PDLType { get; set; }
		
		public JobMetadata() : base()
		{
			// The clock is read once so the day and the time of day come from the same instant,
			// even across midnight.
			var now_ = DateTime.Now;
			
			OSPrinterName = string.Empty;
			PrinterName = string.Empty;
			Document = string.Empty;
			UserName = string.Empty;
			DomainUser = string.Empty;
			UserPrincipal = string.Empty;
			Driver = string.Empty;
			Copies = 1;
			IsColor = false;
			IsDuplex = false;
			IsEconomode = false;
			FileSize = 0;
			Pages = 1;
			DataType = "Unknown";
			Comment = string.Empty;
			Location = string.Empty;

			TotalPages = 1;
			PaperSize = "LETTER";
			
			DayOfWeek = now_.GetDayOfWeek();
			// Whole seconds since local midnight, with the fraction dropped by the cast;
			// 14:30:15.7 gives 52215.
			TimeOfDay = (int)now_.TimeOfDay.TotalSeconds;
			TotalPages = 1;
		}
	}
}
