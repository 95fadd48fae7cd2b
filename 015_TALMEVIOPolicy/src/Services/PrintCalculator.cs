/*
 * Static helpers that derive a job's total page count from its pages, copies and duplex flag, and
 * format a byte count as text.
 */
namespace TALMEVIO.Policy.Services
{
	public class PrintCalculator
	{
		public static int GetTotalPages(int pages_, int copies_, bool duplex_)
		{
			var pages = pages_;

			if (duplex_)
			{
				// Duplex rounds up to whole sheets: 5 pages give 2 + 1 = 3, and with 2 copies the
				// result is 6.
				pages = (pages / 2) + (pages % 2);
			}

			return pages * copies_;
		}

		public static string GetFormattedFileSize(long bytes_)
		{
			// Sizes under 1024 bytes, including zero and negative ones, fall through to the fixed
			// "0 KB" answer.
			var units = "";
			double result = bytes_;
			// Each branch pre-shifts so the single division by 1024 below lands on its unit:
			// 1,610,612,736 bytes >> 20 = 1536, / 1024 = 1.5 GB; the shift drops the remainder
			// below the previous unit.
			if (bytes_ >= (long) 1024*1024*1024)
			{
				units = "GB";
				result = bytes_ >> 20;
			}
			else if (bytes_ >= 1024*1024)
			{
				units = "MB";
				result = bytes_ >> 10;
			}
			else if (bytes_ >= 1024)
			{
				units = "KB";
				result = bytes_;
			}
			else
				return "0 KB";

			result = result/1024;
			// At most one decimal with a dot separator, then a space before the unit, e.g. 1536
			// bytes gives "1.5 KB".
			return result.ToString("0.# ", System.Globalization.CultureInfo.InvariantCulture) + units;
		}
	}
}
