/*
 * Gets the headers via ReadHeaders and lists each required header that has no exact,
 * case-sensitive match among them; returns true only when that list is empty.
 */
namespace TALMEVIO.IO.Extensions
{
	public static class CSVReaderExtensions
	{
		public static bool HasHeaders (this CSVReader reader, out IList<string> headers, out IList<string> missingHeaders, params string[] requiredHeaders)
		{
			var readHeaders = headers = reader.ReadHeaders ();
			missingHeaders = requiredHeaders.Where (requiredHeader => readHeaders.All (header => requiredHeader != header)).ToList ();
			return missingHeaders?.Any () == false;
		}
	}
}
