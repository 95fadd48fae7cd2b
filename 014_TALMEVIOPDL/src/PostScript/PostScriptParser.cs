using System;
using System.Collections.Generic;
using System.Text;
using TALMEVIO.PDL.PCL;
using TALMEVIO.PDL.PostScript;

namespace TALMEVIO.PDL.PostScript
{
    /// <summary>
    /// Fed in chunks through Process. A partial line at the end of a chunk stays in _lineBuffer
    /// until a later call completes it.
    /// </summary>
    public class PostScriptParser
    {
        private readonly Encoding _encoding;

        public PostScriptParser()
        {
            // As recommended, we'll use code page 437 for recovering binary values, the original IBM PC encoding
            // See Appendix B of Adobe PostScript Language Reference, Third Edition
            try {
                // On .NET 8, code page 437 is available only if a code-page encoding provider is
                // registered. Otherwise the lookup throws and ASCII is used.
                _encoding = Encoding.GetEncoding(437);
            } catch (Exception) {
                _encoding = Encoding.ASCII;
            }
        }

        public int PageCount { get; private set; } = 0;
        public Action<PostScriptSection, string> LineHandler { get; set; } = null;

        private PostScriptSection _section = PostScriptSection.Header;
        private PostScriptSection _previousSection;

        private List<byte> _lineBuffer = new List<byte>();
        private byte _lastByte;

        private bool _usingPageDirectives = false;
        private bool _usingBeginPageSetupDirectives = false;
        private bool _usingPageTrailerDirectives = false;

        public void Process(byte[] buffer, int offset, int count)
        {
            if (null == buffer)
                throw new ArgumentNullException(nameof(buffer));
            // Empty input returns before the offset checks run.
            if (0 == buffer.Length || 0 == count)
                return;
            if (offset < 0)
                throw new ArgumentException(@"Starting offset must be zero or greater");
            if (offset >= buffer.Length)
                throw new ArgumentException(@"Starting offset must be less than buffer length");
            if (offset + count > buffer.Length)
                throw new ArgumentException(@"Offset + count exceeds buffer length");

            for (int i = 0; i < count; ++i)
            {
                byte b = buffer[offset + i];

                switch (b) {
                    case (byte)'\n':
                        ProcessLine();
                        break;
                    case (byte)'\r':
                        // Ignore for now, processing on the next character
                        break;
                    default:
                        // _lastByte survives between calls, so a CR ending one chunk still closes
                        // its line when the next chunk starts. A lone CR followed by another byte
                        // also ends a line.
                        if (_lastByte == '\r')
                            ProcessLine(); // \r\n pairs appear
                        _lineBuffer.Add(b);
                        break;
                }

                _lastByte = b;
            }
        }

        private void ProcessLine()
        {
            // LF LF pairs and a CR followed by LF after a line has already been flushed produce
            // empty buffers here.
            if (0 == _lineBuffer.Count)
                return; // \n\n and \r\n sequences can result in empty lines being processed.

            string line = _encoding.GetString(_lineBuffer.ToArray());
            // Pages are counted by only one scheme: %%Page, %%BeginPageSetup or %%PageTrailer. The
            // first scheme seen wins, except that %%BeginPageSetup gives way to %%PageTrailer.
            if (line.StartsWith(@"%%Page:"))
            {
                ChangeSection(PostScriptSection.PageHeader);

                // If we're already using %%BeginPageSetup or %%PageTrailer commands, skip the page count
                // we're already counting pages with those commands
                if (!_usingBeginPageSetupDirectives && !_usingPageTrailerDirectives)
                {
                    _usingPageDirectives = true;
                    // The second token is the page ordinal, or the only token if there is one.
                    // "%%Page: (0) 5" raises the count to at least 5. A non-numeric ordinal such
                    // as "(1/1)" leaves just the increment.
                    PageCount += 1;

                    // See if we should change the page number from the page ordinal.
                    string[] tokens = line.Substring(Math.Min(8, line.Length)).Split([' ', '\t',]);

                    // Examples:
                    // %%Page: (0) 1                            - Page (0) 1
                    // %%Page: (TestPage-busy.lua) (1/1)        - Page (TestPage-busy.lua) (1/1)
                    // %%Page: (TestPage-reserved-energy.lua) 1 - Page (TestPage-reserved-energy.lua) 1
                    if (int.TryParse(((tokens.Length > 1 ? tokens[1] : tokens[0]).Trim()), out int pageNumber))
                        PageCount = Math.Max(PageCount, pageNumber);
                }
            }
            else
            {
                // These are the DSC headers with keywords
                switch (line.Trim())
                {
                    case @"%%BeginProlog":
                        ChangeSection(PostScriptSection.ProcedureDefinitions);
                        break;
                    case @"%%BeginDefaults":
                        ChangeSection(PostScriptSection.Defaults);
                        break;
                    case @"%%BeginSetup":
                        ChangeSection(PostScriptSection.DocumentSetup);
                        break;
                    case @"%%BeginPageSetup":
                        ChangeSection(PostScriptSection.PageSetup);
                        // See note above about _usingPageDirectives and _usingPageTrailerDirectives
                        if (!_usingPageDirectives && !_usingPageTrailerDirectives)
                        {
                            _usingBeginPageSetupDirectives = true;
                            PageCount += 1;
                        }
                        break;
                    case @"%%PageTrailer":
                        ChangeSection(PostScriptSection.PageTrailer);
                        // See note above about begin page setup markers. If we haven't encountered either %%Page or %%BeginPageSetup
                        // then we're using %%PageTrailer commands exclusively, so count the pages this way
                        if (!_usingPageDirectives && !_usingBeginPageSetupDirectives)
                        {
                            PageCount += 1;
                            _usingPageTrailerDirectives = true;
                        }
                        else
                        {
                            // Restarting at 1 counts the page this trailer closes. For example,
                            // BeginPageSetup, PageTrailer, BeginPageSetup, PageTrailer gives 2.
                            if (_usingBeginPageSetupDirectives)
                            {
                                // %%PageTrailer found while counting with %%BeginPageSetup: reset the PageCount
                                // to 1 and switch to counting with %%PageTrailer.
                                PageCount = 1;
                                _usingBeginPageSetupDirectives = false;
                                _usingPageTrailerDirectives = true;
                            }
                        }
                        break;
                    case @"%%XRXbegin":
                        ChangeSection(PostScriptSection.XeroxHeader);
                        break;
                    case @"%%XRXend":
                        // Only one level can be undone, because every section change overwrites
                        // _previousSection.
                        ChangeSection(_previousSection);
                        break;
                    case @"%%Trailer":
                        ChangeSection(PostScriptSection.DocumentTrailer);
                        break;
                }
            }

            // Handle the line. Don't expect callbacks to parse DSC comments, if they're interested in them.
            LineHandler?.Invoke(_section, line);
            _lineBuffer.Clear();

            switch (line.Trim())
            {
                case @"%%EndDefaults":
                case @"%%EndProlog":
                case @"%%EndSetup":
                    ChangeSection(PostScriptSection.None);
                    break;
                case @"%%EndPageSetup":
                    ChangeSection(PostScriptSection.PageContent);
                    break;
            }
        }

        private void ChangeSection(PostScriptSection section)
        {
            _previousSection = _section;
            _section = section;
        }

    }
}
