using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace TALMEVIO.IO
{
	/// <summary>
	/// Write a CSV File.
	/// </summary>
	public class CSVWriter : IDisposable
	{
		private bool disposed;
		private bool disposeWriter = true;
		/// <summary>
		/// Line breaks are written before every line but the first, so the output never ends with a
		/// line break.
		/// </summary>
		private bool firstLine = true;

		private FileStream? stream;
		private TextWriter? writer;

		/// <summary>
		/// The character used to separate fields.
		/// </summary>
		public char FieldSeparator { get; set; }

		/// <summary>
		/// Create a new CSV Writer with the given filename.
		/// </summary>
		/// <param name="filename">The name of the file to write to..</param>
		public CSVWriter(string filename)
		{
			// FileMode.Create replaces the contents of an existing file.
			stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
			writer = new StreamWriter(stream);
			disposeWriter = true;
			FieldSeparator = ',';
		}

		/// <summary>
		/// Create a new CSV Writer with the given TextWriter.
		/// </summary>
		/// <param name="writer_">The text writer to write data to.</param>
		/// <param name="disposeWriter_">True to dispose of the writer at the end.</param>
		public CSVWriter(TextWriter writer_, bool disposeWriter_ = true)
		{
			stream = null;
			writer = writer_;
			disposeWriter = disposeWriter_;
			FieldSeparator = ',';
		}

		/// <summary>
		/// Write a line of CSV values.
		/// </summary>
		/// <param name="values_">The values to write.</param>
		public void WriteLine(params string[] values_)
		{
			WriteLine(values_.AsEnumerable());
		}

		/// <summary>
		/// Write a line of CSV values.
		/// </summary>
		/// <param name="values_">The values to write.</param>
		public void WriteLine(IEnumerable<string> values_)
		{
			if (firstLine)
			{
				firstLine = false;
			}
			else
			{
				// have to write a line separator
				writer!.Write(Environment.NewLine);
			}
			// An empty sequence writes no fields, leaving an empty line.
			bool first = true;
			foreach (string nextValue in values_)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					writer!.Write(FieldSeparator);
				}
				writer!.Write(CleanValue(nextValue));
			}
		}

		/// <summary>
		/// Write a line of CSV values, asynchronously.
		/// </summary>
		/// <param name="values_">The values to write.</param>
		public async Task WriteLineAsync(params string[] values_)
		{
			await WriteLineAsync(values_.AsEnumerable());
		}

		/// <summary>
		/// Write a line of CSV values, asynchoronously.
		/// </summary>
		/// <param name="values_">The values to write.</param>
		public async Task WriteLineAsync(IEnumerable<string> values_)
		{
			if (firstLine)
			{
				firstLine = false;
			}
			else
			{
				// have to write a line separator
				await writer!.WriteAsync(Environment.NewLine);
			}
			bool firstValue = true;
			foreach (string value in values_)
			{
				if (firstValue)
				{
					firstValue = false;
				}
				else
				{
					await writer!.WriteAsync(FieldSeparator);
				}
				await writer!.WriteAsync(CleanValue(value));
			}
		}

		/// <summary>
		/// Null becomes an empty field. A value holding a quote, the separator, CR or LF is wrapped
		/// in quotes with inner quotes doubled, so say "x" becomes "say ""x""".
		/// </summary>
		private string CleanValue(string value_)
		{
			if (value_ == null)
			{
				return "";
			}
			if (value_.Contains('"') || value_.Contains(FieldSeparator) || value_.Contains('\n') || value_.Contains('\r'))
			{
				// have to process quoting
				return "\"" + value_.Replace("\"", "\"\"") + "\"";
			}
			return value_;
		}

		/// <summary>
		/// Dispose of the text writer and/or file stream.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <inheritdoc/>
		protected virtual void Dispose(bool disposing_)
		{
			Exception? writerError = null;
			if (!disposed)
			{
				if (disposing_)
				{
					// DISPOSING TRUE:
					//  Dispose of any managed objects.

					if (writer != null && disposeWriter)
					{
						try
						{
							writer.Dispose();
						}
						catch (Exception ex)
						{
							writerError = ex;
						}
					}
					// Only the filename constructor sets the stream, and it is disposed whatever
					// disposeWriter holds.
					if (stream != null)
					{
						try
						{
							stream.Dispose();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			writer = null;
			stream = null;
			disposed = true;
			if (writerError != null)
			{
				ExceptionDispatchInfo.Capture(writerError).Throw();
			}
		}
    }
}
