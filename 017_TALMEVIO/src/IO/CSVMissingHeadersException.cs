namespace TALMEVIO.IO
{
	/// <summary>
	/// A CSV file lacks one or more of the headers required to import it.
	/// </summary>
	public class CSVMissingHeadersException : Exception
	{
		public CSVMissingHeadersException (string[] expectedHeaders, IList<string> foundHeaders, IList<string> missingHeaders)
			: base ("CSV file is missing required headers: " + string.Join (", ", missingHeaders))
		{
			ExpectedHeaders = expectedHeaders;
			FoundHeaders = foundHeaders;
			MissingHeaders = missingHeaders;
		}

		public string[] ExpectedHeaders { get; }
		public IList<string> FoundHeaders { get; }
		public IList<string> MissingHeaders { get; }
	}
}
