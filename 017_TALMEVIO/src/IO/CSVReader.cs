using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.IO
{
	/// <summary>
	/// When reading data, this class assumes the first line is a header line
	/// with the contents being the names for column values.
	/// </summary>
	public class CSVReader : IDisposable
	{
		/// <summary>
		/// Only one of these flags matters per instance, because each constructor sets just one of
		/// _stream and _reader. The other flag stays true, but its field is null.
		/// </summary>
		private readonly bool _disposeStream = true;
		private readonly bool _disposeReader = true;

		private Stream? _stream;
		private TextReader? _reader;
		/// <summary>
		/// One-element buffers, so every read yields at most one character and the parser can act
		/// on it before fetching the next.
		/// </summary>
		private byte[] _incomingByte = new byte[1];
		private char[] _incomingChar = new char[1];
		private int _columnNumber;
		private int _lineNumber;
		private StringBuilder _line = new(256);
		private bool _disposed;
		/// <summary>
		/// Set when a character has already been read but belongs to the next step of the parse.
		/// The next read hands back _currentCharacter again without consuming input.
		/// </summary>
		private bool _reuseCharacter;
		private char _currentCharacter;
		/// <summary>
		/// Set only when a read returns no data. The line parsers use it to flush a final field
		/// that had no line break after it.
		/// </summary>
		private bool _atEof;
		private List<string>? _headers;

		public char FieldSeparator { get; set; }
		public bool RequireHeaders { get; set; }


		/// <summary>
		/// Create a CSV Reader with a given <paramref name="stream"/>.  By default
		/// it will close out the stream when it is done.
		/// <para>
		/// The file is assumed to have a header row.
        /// </para>
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <param name="dispose">True to close the stream at the end</param>
		/// <exception cref="ArgumentException">When the stream is null</exception>
		public CSVReader(Stream stream, bool dispose = true)
		{
			_stream = stream ?? throw new ArgumentException("Cannot create a CSV Reader with a null Stream Reader");
			_disposeStream = dispose;
			_lineNumber = 0;
			_columnNumber = 0;
			RequireHeaders = true;
			FieldSeparator = ',';
		}

		/// <summary>
		/// Create a CSV Reader with the given <paramref name="reader"/>.  By default
		/// it will close out the reader when it is done.
		/// <para>
		/// The file is assumed to have a header row.
		/// </para>
		/// </summary>
		/// <param name="reader">The reader to read from.</param>
		/// <param name="dispose">True to close the reader at the end</param>
		/// <exception cref="ArgumentException">When the reader is null</exception>
		public CSVReader(TextReader reader, bool dispose = true)
		{
			_reader = reader ?? throw new ArgumentException("Cannot create a CSV reader with a null Text Reader");
			_disposeReader = dispose;
			_lineNumber = 0;
			_columnNumber = 0;
			RequireHeaders = true;
			FieldSeparator = ',';
		}

		/// <summary>
		/// Returns the buffered field and empties the buffer, so the next field starts from
		/// nothing.
		/// </summary>
		private string CompleteLine()
		{
			string result = _line.ToString();
			_line.Length = 0;
			return result;
		}

		/// <summary>
		/// Returns false at end of input. A held-back character is returned without touching the
		/// source and without advancing _columnNumber.
		/// </summary>
		private bool ReadNextCharacter()
		{
			if (_reuseCharacter)
			{
				_reuseCharacter = false;
				return true;
			}
			else if (_stream != null)
			{
				int incomingSize = _stream.Read(_incomingByte.AsSpan());
				if (incomingSize != 1)
				{
					_atEof = true;
					return false;
				}
				else
				{
					_columnNumber++;
					// Each byte becomes the char with the same numeric value. No text encoding is
					// applied on the stream path, so a multi-byte character arrives as several
					// chars.
					_currentCharacter = Convert.ToChar(_incomingByte[0]);
					return true;
				}
			}
			else if (_reader != null)
			{
				int c = _reader.Read();
				if (c == -1)
				{
					_atEof = true;
					return false;
				}
				else
				{
					_columnNumber++;
					_currentCharacter = Convert.ToChar(c);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Read the CSV headers.
		/// </summary>
		/// <returns>A list of headers.</returns>
		/// <exception cref="InvalidOperationException">When the headers have already been read.</exception>
		/// <exception cref="InvalidDataException">When there was an error reading the headers</exception>
		public List<string> ReadHeaders()
		{
			if (_headers != null)
			{
				throw new InvalidOperationException("The CSV headers have already been read.");
			}
			// GetLine yields null only when input ends before any character, so an empty source
			// fails here.
			_headers = GetLine() ?? throw new InvalidDataException("Error reading CSV headers.");

			return _headers;
		}

		/// <summary>
		/// Read a line of CSV data.
		/// </summary>
		/// <returns>A list of the values for a given line.</returns>
		/// <exception cref="InvalidOperationException">When the headers have not been read first.</exception>
		public List<string>? ReadLine()
		{
			if (RequireHeaders && _headers == null)
			{
				throw new InvalidOperationException("Cannot read a line until the CSV headers have been read.");
			}
			return GetLine();
		}

		/// <summary>
		/// Returns null only when no character could be read at all; a blank line gives a list
		/// holding one empty string. A quote opens a quoted field only as the first character of a
		/// field. Anywhere else it is kept as text.
		/// </summary>
		private List<string>? GetLine()
		{
			ObjectDisposedException.ThrowIf(_disposed, this);
			_columnNumber = 0;
			_lineNumber += 1;

			List<string>? result = null;
			bool inQuote = false;
			bool newField = true;

			while (ReadNextCharacter())
			{
				result ??= new List<string>();
				if (inQuote)
				{
					// this is a quoted value, so process the next set
					// of characters until the next quote appears
					if (_currentCharacter == '"')
					{
						// Inside quotes, a quote is either doubled, giving a literal quote, or it
						// closes the field, so one more character decides which. For "a""b" the
						// field is a"b.
						if (ReadNextCharacter())
						{
							if (_currentCharacter == '"')
							{
								// this is a single quote in a quoted string, so
								// add one quote
								_line.Append('"');
							}
							else if (_currentCharacter == FieldSeparator || _currentCharacter == '\n' || _currentCharacter == '\r')
							{
								// this indicates the end of a field
								inQuote = false;
								// Pushed back so the unquoted branch below ends the field or the
								// line with it on the next pass.
								_reuseCharacter = true; // we don't want this character yet, so hold onto it
							}
							else
							{
								// After a closing quote, only another quote, the separator, CR or
								// LF may follow.
								throw new InvalidDataException("Invalid data received after end quote on line " + _lineNumber.ToString() + ", column " + _columnNumber.ToString());
							}
						}
						else
						{
							// hit the end of the file in a quoted value set.  We'll just return what we
							// have and call it a day.
							result.Add(CompleteLine());
							break;
						}
					}
					else
					{
						// all other chars added verbatim
						_line.Append(_currentCharacter);
					}
				}
				else if (newField && _currentCharacter == '"')
				{
					// start a new quote string
					inQuote = true;
				}
				else
				{
					// process non-quoted values
					if (_currentCharacter == '\n')
					{
						// this indicates the end of a line
						result.Add(CompleteLine());
						break;
					}
					else if (_currentCharacter == '\r')
					{
						// this may indicate the end of the line
						if (ReadNextCharacter())
						{
							// CR followed by LF ends the line as a single break.
							if (_currentCharacter != '\n')
							{
								// A lone CR ends the line; the character after it starts the next line.
								_reuseCharacter = true;
								result.Add(CompleteLine());
								break;
							}
							else
							{
								result.Add(CompleteLine());
								break;
							}
						}
						else
						{
							// reached end of file, so we'll add what we have and return
							result.Add(CompleteLine());
							break;
						}
					}
					else if (_currentCharacter == FieldSeparator)
					{
						// field separator
						newField = true;
						result.Add(CompleteLine());
					}
					else
					{
						// verbatim character
						newField = false;
						_line.Append(_currentCharacter);
					}
				}
			}

			// in case we didn't add the line yet
			if (_atEof && result != null && (_line.Length > 0 || _currentCharacter == FieldSeparator))
			{
				result.Add(CompleteLine());
			}

			return result;
		}

		/// <summary>
		/// Read a line of input as a Dictionary with data labeled by the headers.
		/// </summary>
		/// <returns>A dictionary of data.</returns>
		public Dictionary<string, string>? ReadLineAsDictionary()
		{
			List<string>? data = ReadLine();
			if (data == null)
			{
				return null;
			}
			Dictionary<string, string> result = new();
			// Values and headers are paired up to the shorter list, so surplus values or surplus
			// headers are dropped. With duplicate header names, the later column overwrites the
			// earlier one.
			for (int i = 0; i < data.Count && i < _headers!.Count; i++)
			{
				result[_headers[i]] = data[i];
			}
			return result;
		}


		#region Asynchronous Methods

		/// <summary>
		/// Mirrors ReadNextCharacter. Checking _reader before _stream has no effect here, because
		/// only one of them is ever set.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
		private async Task<bool> ReadNextCharacterAsync()
		{
			if (_reuseCharacter)
			{
				_reuseCharacter = false;
				return true;
			}
			else if (_reader != null)
			{
				int incomingSize = await _reader.ReadAsync(_incomingChar.AsMemory()).ConfigureAwait(false);
				// ReadAsync returns zero at end of input.
				if (incomingSize <= 0)
				{
					_atEof = true;
					return false;
				}
				else
				{
					_columnNumber += 1;
					_currentCharacter = _incomingChar[0];
					return true;
				}
			}
			else if (_stream != null)
			{
				int incomingSize = await _stream.ReadAsync(_incomingByte.AsMemory()).ConfigureAwait(false);
				if (incomingSize != 1)
				{
					_atEof = true;
					return false;
				}
				else
				{
					_columnNumber += 1;
					_currentCharacter = Convert.ToChar(_incomingByte[0]);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Read the CSV headers.
		/// </summary>
		/// <returns>A list of headers.</returns>
		/// <exception cref="InvalidOperationException">When the headers have already been read.</exception>
		/// <exception cref="InvalidDataException">When there was an error reading the headers</exception>
		public async Task<List<string>> ReadHeadersAsync()
		{
			if (_headers != null)
			{
				throw new InvalidOperationException("The CSV headers have already been read.");
			}
			_headers = await GetLineAsync().ConfigureAwait(false) ?? throw new InvalidDataException("Error reading CSV headers.");

			return _headers;
		}

		/// <summary>
		/// Read a line of CSV data.
		/// </summary>
		/// <returns>A list of the values for a given line.</returns>
		/// <exception cref="InvalidOperationException">When the headers have not been read first.</exception>
		public async Task<List<string>?> ReadLineAsync()
		{
			if (RequireHeaders && _headers == null)
			{
				throw new InvalidOperationException("Cannot read a line until the CSV headers have been read.");
			}
			return await GetLineAsync().ConfigureAwait(false);
		}

		/// <summary>
		/// Same parse as GetLine; the comments there apply.
		/// </summary>
		private async Task<List<string>?> GetLineAsync()
		{
			ObjectDisposedException.ThrowIf(_disposed, this);
			_columnNumber = 0;
			_lineNumber += 1;
			// Clears text left by the end-of-input path below, which adds the buffer without
			// emptying it.
			_line.Length = 0;

			List<string>? result = null;
			bool inQuote = false;
			bool newField = true;

			while (await ReadNextCharacterAsync().ConfigureAwait(false))
			{
				result ??= new List<string>();
				if (inQuote)
				{
					// this is a quoted value, so process the next set
					// of characters until the next quote appears
					if (_currentCharacter == '"')
					{
						if (await ReadNextCharacterAsync().ConfigureAwait(false))
						{
							if (_currentCharacter == '"')
							{
								// this is a single quote in a quoted string, so
								// add one quote
								_line.Append('"');
							}
							else if (_currentCharacter == FieldSeparator || _currentCharacter == '\n' || _currentCharacter == '\r')
							{
								// this indicates the end of a field
								inQuote = false;
								_reuseCharacter = true; // we don't want this character yet, so hold onto it
							}
							else
							{
								throw new InvalidDataException("Invalid data received after end quote on line " + _lineNumber.ToString() + ", column " + _columnNumber.ToString());
							}
						}
						else
						{
							// hit the end of the file in a quoted value set.  We'll just return what we
							// have and call it a day.
							result.Add(CompleteLine());
							break;
						}
					}
					else
					{
						// all other chars added verbatim
						_line.Append(_currentCharacter);
					}
				}
				else if (newField && _currentCharacter == '"')
				{
					// start a new quote string
					inQuote = true;
				}
				else
				{
					// process non-quoted values
					if (_currentCharacter == '\n')
					{
						// this indicates the end of a line
						result.Add(CompleteLine());
						break;
					}
					else if (_currentCharacter == '\r')
					{
						// this may indicate the end of the line
						if (await ReadNextCharacterAsync().ConfigureAwait(false))
						{
							if (_currentCharacter != '\n')
							{
								// A lone CR ends the line; the character after it starts the next line.
								_reuseCharacter = true;
								result.Add(CompleteLine());
								break;
							}
							else
							{
								result.Add(CompleteLine());
								break;
							}
						}
						else
						{
							// reached end of file, so we'll add what we have and return
							result.Add(CompleteLine());
							break;
						}
					}
					else if (_currentCharacter == FieldSeparator)
					{
						// field separator
						newField = true;
						result.Add(CompleteLine());
					}
					else
					{
						// verbatim character
						newField = false;
						_line.Append(_currentCharacter);
					}
				}
			}

			// in case we didn't add the line yet
			if (_atEof && result != null && (_line.Length > 0 || _currentCharacter == FieldSeparator))
			{
				result.Add(_line.ToString());
			}

			return result;
		}

		/// <summary>
		/// Read a line of input as a Dictionary with data labeled by the headers.
		/// </summary>
		/// <returns>A dictionary of data.</returns>
		public async Task<Dictionary<string, string>?> ReadLineAsDictionaryAsync()
		{
			List<string>? data = await ReadLineAsync().ConfigureAwait(false);
			if (data == null)
			{
				return null;
			}
			Dictionary<string, string> result = new();
			// Same pairing rule as ReadLineAsDictionary: stops at the shorter list, and a repeated
			// header keeps the later value.
			for (int i = 0; i < data.Count && i < _headers!.Count; i++)
			{
				result[_headers[i]] = data[i];
			}
			return result;
		}

		#endregion


		#region IDisposable Support

		/// <summary>
		/// Dispose of the stream and release all resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// If disposing is true, it means that we will dispose of the stream (or Reader).
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls skip the disposals but still clear the fields.
			if (!_disposed)
			{
				if (disposing)
				{
					// DISPOSING TRUE:
					//  Dispose of any managed objects.

					if (_disposeStream)
					{
						// we'll close out the stream, so delete it
						_stream?.Dispose();
					}
					if (_disposeReader)
					{
						// we'll close out the reader, so delete it
						_reader?.Dispose();
					}
				}
			}
			_stream = null;
			_reader = null;
			// From here on, GetLine and GetLineAsync throw ObjectDisposedException.
			_disposed = true;
		}

        #endregion
    }
}
