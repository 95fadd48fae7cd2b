using TALMEVIO.IO.Extensions;

namespace TALMEVIO.IO.Adapters
{
	/// <summary>
	/// Provides an implementation of <see cref="IModelCSVAdapter{TModel}" />, generalized as much as possible.
	/// </summary>
	/// <typeparam name="TModel">The type of model to import and export</typeparam>
	public abstract class ModelCSVAdapter<TModel> : IModelCSVAdapter<TModel> where TModel : class
	{
		/// <summary>
		/// Implementations should provide a set of required headers that should be in the CSV file
		/// </summary>
		protected abstract string[] RequiredHeaders { get; }

		/// <summary>
		/// Implementations should provide a set of CSV headers that match the order provided in <see cref="ModelToValues(TModel)" />.
		/// The number of values returned by <see cref="ExportHeaders" /> should match that of <see cref="ModelToValues(TModel)" />.
		/// </summary>
		protected abstract IEnumerable<string> ExportHeaders { get; }
		
		/// <summary>
		/// Implementations should generate a TModel from the provided list of values.  Values are passed in as a dictionary
		/// with the headers for the columns as the key for each value.
		/// </summary>
		protected abstract TModel ValuesToModel (IDictionary<string, string> values);

		/// <summary>
		/// Implementations should provide the list of string values that match the format of <see cref="ExportHeaders" />
		/// </summary>
		protected abstract IEnumerable<string> ModelToValues (TModel model);

		/// <inheritdoc />
		public async Task<IEnumerable<TModel>> ImportAsync (Stream stream)
		{
			// Every row is collected in memory before anything is returned, so the full import is
			// held at once.
			var entries = new List<TModel> ();
			using var bufferedStream = new BufferedStream (stream);
			using var streamReader = new StreamReader (bufferedStream);
			// The reader is built with true so that the first row is read as headers.
			using var csvReader = new CSVReader (streamReader, true);
			// Checks for missing headers before reading any rows, so a bad file fails without
			// calling ValuesToModel.
			if (!csvReader.HasHeaders (out var headers, out var missingHeaders, RequiredHeaders))
				throw new CSVMissingHeadersException (RequiredHeaders, headers, missingHeaders);

			// Stops when ReadLineAsDictionaryAsync returns null; each row is keyed by its header
			// names.
			while (await csvReader.ReadLineAsDictionaryAsync () is { } values)
				entries.Add (ValuesToModel (values));
			
			return entries;
		}

		/// <inheritdoc />
		public async Task ExportAsync (TextWriter textWriter, IEnumerable<TModel> entries, bool disposeWriter = true)
		{
			// Declared outside the try so the finally block can dispose whatever was created.
			CSVWriter? csvWriter = null;

			try
			{
				csvWriter = new CSVWriter (textWriter, true);
				// Headers are written first, and each row must follow the order of ExportHeaders.
				await csvWriter.WriteLineAsync (ExportHeaders);
				
				foreach (var entry in entries)
					await csvWriter.WriteLineAsync (ModelToValues (entry));
			}
			finally
			{
				// With disposeWriter false, the writer is left open and is not disposed, so the
				// caller keeps control of textWriter.
				if (disposeWriter)
					csvWriter?.Dispose ();
			}
		}
	}
}
