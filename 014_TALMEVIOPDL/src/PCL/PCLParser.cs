using System;
using System.Text;

namespace TALMEVIO.PDL.PCL;

/// <summary>
/// Streaming parser for PCL 3/4/5/5c.
/// </summary>
public class PCLParser
{
	/// <summary>
	/// Parser state survives between Process calls, so a command, PJL line or binary payload may be
	/// split across buffers.
	/// </summary>
	private enum PCLParserState
	{
		CommandNotActive,
		CommandTwoByteOrParmChar,
		CommandTwoByteChar,
		CommandGroup,
		CommandValue,
		PJL // also handle PJL transparently
	}

	public int PagesFound { get; set; }
	private byte ParameterizedIndicator { get; set; }
	private byte GroupCharacter { get; set; }
	/// <summary>
	/// Count of payload bytes still to skip; it carries over to the next Process call when the
	/// payload runs past the end of a buffer.
	/// </summary>
	private int DataToSkip { get; set; } // for commands w/ binary data as value
	private PCLParserState State { get; set; }
	private StringBuilder Value { get; set; } = new StringBuilder();
	private StringBuilder PJLLine { get; set; } = new StringBuilder();
	private int TextMode { get; set; }
	private bool DataOnPage { get; set; }
	private bool InMacro { get; set; }
	// PJL lines end with CRLF, but the LF at the end of a buffer can cause us to think we're only at an LF
	// Pretty simple though since any line should start off with an @
	private bool AtEndOfPJLLine { get; set; }

	/// <summary>
	/// The given func should return true if parsing should end (and not call it again, so what,
	/// you may be asking, do you do if you want to stop for now aand come back later? throw
	/// an exception. no, i don't know how you're supposed to resume...)
	/// </summary>
	public Func<AbstractPCLSequence, bool>? SequenceHandler { get; set; }
	public Func<bool>? NewPageHandler { get; set; }
	/// <summary>
	/// Handle a PJL line. As with the other handlers, return true to end parsing
	/// Starting and ending "@" signs are included
	/// </summary>
	public Func<string, bool>? PJLHandler { get; set; }
	public Func<byte, bool>? InvalidParameterizedCharacterHandler { get; set; }

	public void Process(byte[] buffer, int offset, int count)
	{
		ArgumentNullException.ThrowIfNull(buffer, nameof(buffer));
		if (buffer.Length == 0 || count == 0)
		{
			return;
		}
		if (offset < 0)
		{
			throw new ArgumentException("Starting offset must be zero or greater");
		}
		if (offset >= buffer.Length)
		{
			throw new ArgumentException("Starting offset must be less than buffer length");
		}
		if (offset + count > buffer.Length)
		{
			throw new ArgumentException("Offset + count exceeds buffer length");
		}
		// Skipping pending binary data comes first, since those bytes must never be read as
		// commands.
		if (this.DataToSkip != 0)
		{
			// For example, 10 bytes left to skip and a 4-byte buffer leaves 6 to skip and reads
			// nothing.
			if (this.DataToSkip < count)
			{
				offset += this.DataToSkip;
				count -= this.DataToSkip;
				this.DataToSkip = 0;
			}
			else
			{
				this.DataToSkip -= count;
				return;
			}
		}
		else if (State == PCLParserState.PJL && this.AtEndOfPJLLine)
		{
			this.AtEndOfPJLLine = false;
			// Every PJL line starts with '@', so any other byte means PJL has ended and PCL
			// resumes.
			if (buffer[offset] != (byte)'@')
			{
				State = PCLParserState.CommandNotActive;
			}
		}
		byte b;
		char c,d;
		for (int i = 0; i < count; i++)
		{
			b = buffer[offset + i];
			c = (char)b;
			// Lookahead byte, or 0 at the end of the buffer, so a check on it never crosses into
			// the next call.
			d = (char)(i + 1 == count ? 0 : buffer[offset + i + 1]);
			switch (State)
			{
				case PCLParserState.CommandNotActive:
					if (b == 0x1b) // ESC
					{
						State = PCLParserState.CommandTwoByteOrParmChar;
						continue;
					}
					// In these text parsing modes, bytes in these ranges begin a two-byte
					// character, so the next byte is consumed as its second half.
					if ((this.TextMode == 21 && b >= 33) ||
						(this.TextMode == 38 && b >= 0x80))
					{
						State = PCLParserState.CommandTwoByteChar;
						continue;
					}
					if (this.TextMode == 31)
					{
						if ((b >= 0x81 && b <= 0x9F) || (b >= 0xe0 && b <= 0xfc))
						{
							State = PCLParserState.CommandTwoByteChar;
							continue;
						}
					}
					// A formfeed only counts a page when something was marked since the last
					// break, so repeated breaks don't add empty pages.
					if (b == 0x0c && this.DataOnPage) // formfeed isn't valid mid-text, and counting it this way works tot count blank pages
					{
						PagesFound++;
						this.DataOnPage = false;
						if (this.NewPageHandler?.Invoke() == true)
						{
							return;
						}
						continue;
					}
					// if we're in a macro, don't set DataOnPage to true
					if (this.InMacro)
					{
						continue;
					}
					if(char.IsWhiteSpace((char)b))
					{
						continue;
					}
					this.DataOnPage = true;
					continue;
				case PCLParserState.CommandTwoByteChar:
					if (!this.InMacro)
					{
						this.DataOnPage = true;
						var seq = new PCLTwoCharacterSequence() { Operation = (char)b };
						if (this.SequenceHandler?.Invoke(seq) == true)
						{
							return;
						}
					}
					State = PCLParserState.CommandNotActive;
					continue;
				case PCLParserState.PJL:
					if (b == 10) // LF
					{
						// The CR of the CRLF is trimmed; the line reaches the handler without the
						// LF.
						if (this.PJLHandler?.Invoke(this.PJLLine.ToString().TrimEnd('\r')) == true)
						{
							return;
						}
						this.PJLLine.Clear();
						// check if we've reached the end of the line
						if (i + 1 == count)
						{
							this.AtEndOfPJLLine = true;
							continue;
						}
						// A following '@' starts another PJL line, so the parser stays in PJL.
						if (d == '@')
						{
							continue;
						}
						State = PCLParserState.CommandNotActive;
						continue;
					}
					this.PJLLine.Append((char)b);
					continue;
				case PCLParserState.CommandTwoByteOrParmChar:
					// A second byte in 48..126 ends a two-character command; 33..47 starts a
					// parameterized one.
					if (b >= 48 && b <= 126) // are we done? if so, see if it's an end-sequence command
					{
						var seq = new PCLTwoCharacterSequence() { Operation = (char)b };
						if (this.SequenceHandler?.Invoke(seq) == true)
						{
							return;
						}
						// A reset counts as a page break only if the current page holds data.
						if (seq.IsResetCommand && this.DataOnPage)
						{
							PagesFound++;
							this.DataOnPage = false;
							if (this.NewPageHandler?.Invoke() == true)
							{
								return;
							}
						}
						State = PCLParserState.CommandNotActive;
						continue;
					}
					if (b >= 33 && b <= 47) // commands that continue
					{
						// cause we shouldn't be able to read unicode chars
						this.ParameterizedIndicator = b;
						State = PCLParserState.CommandGroup;
						continue;
					}
					State = PCLParserState.CommandNotActive;
					if (this.InvalidParameterizedCharacterHandler?.Invoke(b) == true)
					{
						return;
					}
					continue;
				case PCLParserState.CommandGroup:
					if (b >= 96 && b <= 126)
					{
						this.GroupCharacter = b;
						State = PCLParserState.CommandValue;
						continue;
					}
					// No group character, so step back one byte and read this byte again as part
					// of the value.
					this.GroupCharacter = 0;
					State = PCLParserState.CommandValue;
					--i;
					continue;
				case PCLParserState.CommandValue:
					{
						// A leading '+' is dropped and a leading '-' kept; digits may follow
						// either.
						if (this.Value.Length == 0 && c == '+')
						{
							continue;
						}
						else if ((this.Value.Length == 0 && c == '-') || char.IsDigit(c) || c == '.')
						{
							this.Value.Append(c);
							continue;
						}

						// A lowercase terminator lets more value/terminator pairs follow in the
						// same group; an uppercase one ends the command.
						bool endCh = (b >= 96 && b <= 126);
						bool secondCh = (b >= 64 && b <= 94);
						if (endCh || secondCh)
						{
							var param = new PCLParameterizedSequence()
							{
								ParameterizedIndicator = (char)this.ParameterizedIndicator,
								Termination = char.ToUpperInvariant((char)b),
								GroupCharacter = (char)this.GroupCharacter,
								Value = this.Value.Length == 0 ? null :  this.Value.ToString()
							};
							if (param.IsPJLUniversalEndOfLanguage)
							{
								// After the universal exit the stream is PJL until a line that
								// doesn't start with '@'.
								State = PCLParserState.PJL;
								this.Value = new StringBuilder();
							}
							else if (param.IsMacroStart)
							{
								this.InMacro = true;
							}
							else if (param.IsMacroEnd)
							{
								InMacro = false;
							}
							else if (param.IsDuplexPageSideCommand || param.IsPaperSourcePrintPageCommand)
							{
								PagesFound++;
								this.DataOnPage = false;
								if (this.NewPageHandler?.Invoke() == true)
								{
									return;
								}
							}
							else if (param.IsPageMarkingCommand)
							{
								DataOnPage = true;
							}
							else if (param.IsTextParsingModeCommand && int.TryParse(param.Value!, out int mode))
							{
								TextMode = mode;
							}
							else if (param.IsCommandWithBinaryData&& int.TryParse(param.Value!, out int dataToSkip))
							{
								this.DataToSkip = Math.Max(0, dataToSkip);
								// could be in this block or next depending on where LF is in data
								if (i + 1 + this.DataToSkip < count)
								{
									i += this.DataToSkip;
									this.DataToSkip = 0;
								}
								else
								{
									// The rest of this buffer is payload; whatever remains is
									// skipped in the next call.
									this.DataToSkip -= count - i - 1;
									i = count - 1;
								}
							}

							// The handler still gets the command, even one that changed state
							// above.
							if (this.SequenceHandler?.Invoke(param) == true)
							{
								return;
							}
							this.Value = new StringBuilder();
							if (secondCh)
							{
								this.GroupCharacter = 0;
								this.ParameterizedIndicator = 0;
								// PJL state set by the universal exit must survive the end of the
								// command.
								if (State != PCLParserState.PJL)
								{
									State = PCLParserState.CommandNotActive;
								}
							}
							continue;
						}

						// ESC before a terminator abandons the current command and starts a new
						// one.
						if (b == 27)
						{
							this.ParameterizedIndicator = 0;
							this.GroupCharacter = 0;
							this.Value = new StringBuilder();
							State = PCLParserState.CommandTwoByteOrParmChar;
							continue;
						}
						// inval!
						State = PCLParserState.CommandNotActive;
						continue;
					}
				default:
					continue;
			}
		}
	}
}
