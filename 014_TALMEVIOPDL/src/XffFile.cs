/*
 * Recognises files that start with the fixed Prefix bytes and reads an XML block that follows the
 * ExtensionPrefix marker within the final block of the file. It exposes the print options from
 * that XML as properties. Enforce methods change the in-memory DOM, creating missing elements as
 * needed. Save copies the original bytes up to the XML start and then writes the re-serialised
 * DOM. A constructor must parse first, because it sets _xml and _xmlOffset. Save reopens Path,
 * which only the file-path constructor sets.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using TALMEVIO.Algorithms;
using TALMEVIO.Logging;

namespace TALMEVIO.PDL
{
    public class XffFile
    {
        /// <summary>
        /// Opens the file read-only and disposes it after checking the prefix.
        /// </summary>
        public static bool IsXffFile(string file)
        {
            using (FileStream fs = File.Open(file, FileMode.Open, FileAccess.Read))
            {
                return IsXffFile(fs);
            }
        }

        /// <summary>
        /// The stream must be seekable. Its position is restored afterwards, so a caller can test a
        /// stream and keep reading from where it was.
        /// </summary>
        public static bool IsXffFile(Stream stream)
        {
            long current = stream.Position;
            if (current != 0)
                stream.Seek(0, SeekOrigin.Begin);

            var bytes = new byte[Prefix.Length];
            stream.Read(bytes, 0, bytes.Length);

            stream.Seek(current, SeekOrigin.Begin);
            return IsXffFile(bytes);
        }

        /// <summary>
        /// Only the start of the buffer is compared with Prefix; later bytes are ignored.
        /// </summary>
        public static bool IsXffFile(byte[] buffer)
        {
            return ByteArrayExtensions.StartsWith(buffer, Prefix);
        }

        /// <summary>
        /// Must appear at offset zero. ExtensionPrefix marks where the trailing XML begins.
        /// </summary>
        static public readonly byte[] Prefix = { 0x58, 0x46, 0x46, 0x42, 0x46, 0x4F, 0x52, 0x4D };
        static public readonly byte[] ExtensionPrefix = { 0x2A, 0x2A, 0x2A, 0x4C, 0x52, 0x53, 0x58, 0x4D, 0x4C, 0x45, 0x58, 0x54, 0x45, 0x4E, 0x53, 0x49, 0x4F, 0x4E, 0x2A, 0x2A, 0x2A };
        /// <summary>
        /// Only this many bytes at the end of the file are searched, so the marker and all of the
        /// XML must fit within the final 8192 bytes.
        /// </summary>
        static public readonly int ExtensionBlockSize = 8192;

        // File paths
        public string Path { get; private set; }

        // XML values that are public properties.
        public int Copies { get; set; } = 1;
        /// <summary>
        /// These defaults stay in place when the element is missing or its text does not parse.
        /// </summary>
        public int PageCount { get; set; } = 1;
        public string PageSize { get; set; } = string.Empty;
        /// <summary>
        /// Set only after the prefix matches. A missing marker or malformed XML throws from the
        /// constructor instead of leaving this false.
        /// </summary>
        public bool IsValid { get; private set; }
        public bool IsColor { get; private set; }
        public bool IsDuplex { get; private set; }
        public bool IsEconomode { get; private set; }

        // Returned when reading.
        private XmlDocument _xml = null;
        /// <summary>
        /// Cached DOM nodes, each null when absent. The Enforce methods fill them in through
        /// AddOrUpdateElement, which lets later calls reuse the same node.
        /// </summary>
        private XmlElement _printerEle = null;
        private XmlElement _printOptionsEle = null;
        private XmlElement _colorEle = null;
        private XmlElement _duplexEle = null;
        private XmlElement _economodeEle = null;

        // Set from reading and used to know where in the file to start copying from when writing through Save().
        private long _xmlOffset = -1;

        /// <summary>
        /// Can throw IOException when the extension marker is missing, or an XML parse exception
        /// when the XML is malformed.
        /// </summary>
        public XffFile(string file)
        {
            Path = file;
            using (FileStream fs = File.Open(Path, FileMode.Open, FileAccess.Read))
            {
                if (IsXffFile(fs))
                {
                    IsValid = true;
                    ParseXml(fs);
                }
            }
        }

        /// <summary>
        /// An optional caller buffer is reused only if it holds at least one block. Path stays null
        /// with this constructor.
        /// </summary>
        public XffFile(Stream stream, byte[] buffer = null)
        {
            if (IsXffFile(stream))
            {
                IsValid = true;
                ParseXml(stream, buffer);
            }
        }

        /// <summary>
        /// Marks the object valid without reading a file; _xml stays null until ParseXmlExtension
        /// is called.
        /// </summary>
        internal XffFile()
        {
            IsValid = true;
        }

        /// <summary>
        /// Example: for a 20000-byte file, blocksize is 8192 and the read starts at 11808. If the
        /// marker is at buffer index 100, xmlStart is 121 (the marker is 21 bytes), _xmlOffset is
        /// 11929, and bytes 121 to 8191 are decoded. A file shorter than 8192 bytes is read whole
        /// from position 0.
        /// </summary>
        private void ParseXml(Stream fs, byte[] buffer = null)
        {
            // Read a block and find where the extension starts
            int blocksize = (int)Math.Min(ExtensionBlockSize, fs.Length);
            if (buffer == null || buffer.Length < blocksize)
                buffer = new byte[blocksize];

            fs.Seek(blocksize * -1, SeekOrigin.End);
            long startPosition = fs.Position;
            fs.Read(buffer, 0, blocksize);
            // Returns the marker's index within the buffer, or -1 when it is absent.
            int offset = new BinarySearch(ExtensionPrefix).Find(buffer);
            if (offset == -1)
                throw new IOException($@"{Path} does not contain a TALMEVIO XML extension");

            // Set offset and a string for the contents
            int xmlStart = offset + ExtensionPrefix.Length;
            // Absolute file position of the first XML byte; Save stops copying original bytes
            // here.
            _xmlOffset = startPosition + xmlStart;
            string xml = System.Text.Encoding.UTF8.GetString(buffer, xmlStart, (blocksize - xmlStart));

            ParseXmlExtension(xml);
        }

        internal void ParseXmlExtension(string xml)
        {
            // Parse the XML data
            using (StringReader sr = new StringReader(xml))
            {
                // Setting a null resolver stops the XmlDocument from fetching external resources
                // that the XML refers to.
                _xml = new XmlDocument { XmlResolver = null };
                _xml.Load(sr);

                ReadDOM();
            }
        }

        /// <summary>
        /// Each child lookup returns the first child element with that name. The method returns
        /// early when printer or print_options is missing, leaving every property at its default.
        /// </summary>
        private void ReadDOM()
        {
            // Get root-level printer element. Everything should live in here.
            _printerEle = _xml.DocumentElement["printer"];
            if (_printerEle == null)
                return;

            // PRINT OPTIONS
            _printOptionsEle = _printerEle["print_options"];
            if (_printOptionsEle == null)
                return;

            _colorEle = _printOptionsEle["color"];
            // Only the text "color", in any case, counts as colour.
            if (_colorEle != null && @"color".Equals(_colorEle.InnerText, StringComparison.OrdinalIgnoreCase))
                IsColor = true;

            _duplexEle = _printOptionsEle["duplex"];
            // Any text other than "simplex", including empty text, counts as duplex.
            if (_duplexEle != null && !@"simplex".Equals(_duplexEle.InnerText, StringComparison.OrdinalIgnoreCase))
                IsDuplex = true;

            _economodeEle = _printOptionsEle["economode"];
            // Only the exact text "1" enables economode.
            if (_economodeEle != null && @"1".Equals(_economodeEle.InnerText))
                IsEconomode = true;

            XmlElement copiesEle = _printOptionsEle["copies"];
            if (copiesEle != null && int.TryParse(copiesEle.InnerText, out int copies))
                Copies = copies;

            XmlElement pagecountEle = _printOptionsEle["pagecount"];
            if (pagecountEle != null && int.TryParse(pagecountEle.InnerText, out int pageCount))
                PageCount = pageCount;

            XmlElement pagesizeEle = _printOptionsEle["pagesize"];
            if (pagesizeEle != null && !string.IsNullOrEmpty(pagesizeEle.InnerText))
                PageSize = pagesizeEle.InnerText;
        }

        /// <summary>
        /// Replaces the XML region with the current DOM; the bytes before _xmlOffset are copied
        /// unchanged.
        /// </summary>
        public void Save(string outfile_)
        {
            // We didn't touch the binary content preceding the Xml, so copy it from the original file
            using (FileStream origfs = File.Open(Path, FileMode.Open, FileAccess.Read))
            using (FileStream newfs = File.Open(outfile_, FileMode.Create, FileAccess.Write))
            {
                int bytesRead = 0;
                byte[] buffer = new byte[4096];
                long offset = 0;
                bool done = false;

                // Copy everything up to the Xml file
                while (!done && (bytesRead = origfs.Read(buffer, 0, buffer.Length)) != 0)
                {
                    offset += bytesRead;

                    // Trims the last chunk at the XML start. Example: with _xmlOffset 11929, reads
                    // reach 4096, 8192 and 12288; the third read is cut by 359 bytes to 3737, so
                    // 11929 bytes are copied in total.
                    if (offset >= _xmlOffset)
                    {
                        bytesRead -= (int)(offset - _xmlOffset);
                        done = true;
                    }

                    // Without a parsed file _xmlOffset is -1; the first read then leaves bytesRead
                    // negative, so nothing is copied.
                    if (bytesRead > 0)
                        newfs.Write(buffer, 0, bytesRead);
                }

                // Setup an out buffer for tabs with Xml indentation
                XmlWriterSettings settings = new XmlWriterSettings()
                {
                    Indent = true,
                    IndentChars = "\t",
                    NewLineHandling = NewLineHandling.Replace,
                    NewLineOnAttributes = false,
                    NewLineChars = "\n"
                };

                string xmlText = "";

                using (StringWriter outstringbuffer = new StringWriter())
                {
                    using (XmlWriter xw = XmlWriter.Create(outstringbuffer, settings))
                    {
                        _xml.WriteTo(xw);
                    }

                    // Remove the first level of Xml indentation
                    xmlText = Regex.Replace(outstringbuffer.ToString(), "^\t", "", RegexOptions.Multiline);

                    // Write the Xml to the .xff
                    byte[] localBuffer = System.Text.Encoding.UTF8.GetBytes(xmlText);
                    newfs.Write(localBuffer, 0, localBuffer.Length);
                }

                // Ends the file with a newline byte after the XML.
                newfs.WriteByte(0x0A);
            }
        }

        /// <summary>
        /// Makes sure printer and print_options exist, so the Enforce methods work even when
        /// ReadDOM returned early. This requires _xml to be loaded.
        /// </summary>
        private void EnsurePrintOptionsExists()
        {
            AddOrUpdateElement(_xml.DocumentElement, ref _printerEle, @"printer");
            AddOrUpdateElement(_printerEle, ref _printOptionsEle, @"print_options");
        }

        public void EnforceMonochrome()
        {
            if (IsColor)
            {
                EnsurePrintOptionsExists();
                // Overwrites existing colour text or creates the element, then keeps IsColor in
                // step with the DOM.
                AddOrUpdateElement(_printOptionsEle, ref _colorEle, @"color", @"monochrome");
                IsColor = false;
            }
        }

        public void EnforceDuplex()
        {
            if (!IsDuplex)
            {
                EnsurePrintOptionsExists();
                AddOrUpdateElement(_printOptionsEle, ref _duplexEle, @"duplex", @"duplexback");
            }
        }

        public void EnforceEconomode()
        {
            if (!IsEconomode)
            {
                EnsurePrintOptionsExists();
                AddOrUpdateElement(_printOptionsEle, ref _economodeEle, @"economode", @"1");
            }
        }

        /// <summary>
        /// When the cached node is null, a new element is created and appended, and the ref
        /// parameter stores it back into the cache field. A null text leaves existing content
        /// unchanged.
        /// </summary>
        private void AddOrUpdateElement(XmlElement parent_, ref XmlElement child_, string childName_, string childText_ = null)
        {
            if (child_ == null)
            {
                child_ = _xml.CreateElement(childName_);
                if (childText_ != null) child_.InnerText = childText_;
                parent_.AppendChild(child_);
            }
            else
            {
                if (childText_ != null) child_.InnerText = childText_;
            }
        }

        /// <summary>
        /// Checks firstBuffer for the prefix, then reopens metadata.FilePath to read the XML. Parse
        /// or I/O failures are logged as a warning and give false. Pages takes PageCount, which
        /// defaults to 1.
        /// </summary>
        public static bool TryParseMetadata(PDLMetadata metadata, byte[] firstBuffer)
        {
            if (IsXffFile(firstBuffer))
            {
                // if XFF header is present, attempt to get XML metadata.
                try
                {
                    // Parse the Xml
                    XffFile xff = new XffFile(metadata.FilePath);
                    if (xff.IsValid)
                    {
                        metadata.PDLType = PDLType.XFF;
                        metadata.Copies = xff.Copies;
                        metadata.Economode = xff.IsEconomode;
                        metadata.IsMonochrome = !xff.IsColor;
                        metadata.Pages = xff.PageCount;
                        metadata.PaperSize = xff.PageSize;

                        return true;
                    }
                }
                catch (Exception)
                {
                    Logging.Log.GetLogger<XffFile>().Warn(@"Detected XFF header, but failed to parse XML metadata");
                }
            }

            return false;
        }
    }
}
