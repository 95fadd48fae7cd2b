using TALMEVIO.IPP.Attributes;

using System;
using System.IO;
using System.Threading.Tasks;
using TALMEVIO.IPP.Buffers;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// This response includes the payload as well as metadata about the driver and contents.
    /// The Download Driver Response has the following basic structure (attributes only while
    /// data is the CAB file (payload) that provides the same group of 9 attributes both as
    /// operational and data attributes.
    /// 
    /// The DriverManagement APIs are deprecated as of PDM v. 1.0.7
    /// Responds::
    ///	   version-number	
    ///	   status-code	OK, et al 
    ///	   attributes-charset	
    ///	   attributes-natural-language	
    ///	   status-message
    ///	   detailed-status
    ///	   JobName
    ///	   DocumentName
    ///	   VPSXFixLvl
    ///	   DriverCabSize
    ///	   DriverIndexKey
    ///	   DriverCabFile
    ///	   DriverInfFile
    ///	   DriverInfVersion
    ///	   DriverOptions
    ///	   LPDPort
    ///    Data
    /// </summary>
    public class DownloadDriverResponse : Response, IMessageWithContent
    {
        #region Operation Attributes Set Definition

        /// <summary>
        /// Both response constructors share this set, but only the path constructor passes it to
        /// the base explicitly.
        /// </summary>
        private sealed class DownloadDriverOperationAttrSet : OperationAttributeSet
        {
            /// <summary>
            /// These prototypes tell the decoder which response attributes to read as text and
            /// which as integers, so a value tag that does not match the server's encoding will not
            /// be read back.
            /// </summary>
            private static readonly IAttribute[] _prototypes =
            [
                IntegerAttribute.Prototype("DriverCabSize", ValueTag.Integer),
                TextAttribute.Prototype("DriverIndexKey", ValueTag.TextNoLang),
                TextAttribute.Prototype("DriverCabFile", ValueTag.TextNoLang),
                TextAttribute.Prototype("DriverInfFile", ValueTag.TextNoLang),
                TextAttribute.Prototype("DriverInfVersion", ValueTag.TextNoLang),
                IntegerAttribute.Prototype("DriverOptions", ValueTag.Integer),
                IntegerAttribute.Prototype("LPDPort", ValueTag.Integer)
            ];

            /// <summary>
            /// The charset and natural language are left null because they come from the decoded
            /// response, not from the caller.
            /// </summary>
            public DownloadDriverOperationAttrSet() :
                base(null, null)
            {
                // The prototypes must be registered before decoding begins, or the driver
                // attributes cannot be read through the typed properties.
                RegisterPrototypes(_prototypes);
            }
        }

        #endregion

        /// <summary>
        /// This holds the downloaded driver payload, which is either a file path or a caller-owned
        /// stream, and both constructors assign it.
        /// </summary>
        private readonly FileOrStreamContent _content;

        /// <summary>
        /// Constructor for the DownloadDriverResponse
        /// </summary>
        /// <param name="downloadPath">The path to the file to download to.</param>
        public DownloadDriverResponse(string downloadPath) :
            base(new DownloadDriverOperationAttrSet())
        {
            // An empty path is rejected as well as a null one, so a missing path is caught here
            // before any file is opened.
            if (string.IsNullOrEmpty(downloadPath))
            {
                throw new ArgumentNullException(nameof(downloadPath),
                    $"The file path to download to cannot be null or empty");
            }

            // Only the path is stored at this point, and no file is touched until the content is
            // read.
            _content = new FileOrStreamContent(downloadPath);
        }

        /// <summary>
        /// Constructor for the DownloadDriverResponse
        /// </summary>
        /// <param name="stream">the Stream to download to.</param>
        public DownloadDriverResponse(Stream? stream) : base(new DownloadDriverOperationAttrSet())
        {
            // The stream stays owned by the caller, who must keep it open until
            // ReadContentFromStream completes.
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream),
                    "The stream to download to cannot be null");
            }

            _content = new FileOrStreamContent(stream);
        }


        /// <summary>
        /// Write the content to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        /// <param name="chunkSize">The size of the chunks to write.</param>
        /// <returns>The number of bytes written to the stream.</returns>
        public Task<long> WriteContentToStream(Stream stream, int chunkSize)
        {
            // The chunk size is passed through unchanged to the content object.
            return _content.WriteContentToStream(stream, chunkSize);
        }

        /// <summary>
        /// Read the content from the specified stream.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <returns>
        /// The number of bytes read from the stream.
        /// </returns>
        public Task<long> ReadContentFromStream(Stream stream)
        {
            // The payload bytes that follow the attributes are copied into the file or stream that
            // was given to the constructor.
            return _content.ReadContentFromStream(stream);
        }

        /// <summary>
        /// Returns true if the content length can be calculated, and sets length to the number
        /// of bytes represented by this content.
        /// </summary>
        /// <param name="length">The length of the content</param>
        /// <returns>True if able to calculate a length, otherwise false.</returns>
        public bool TryCalculateLength(out long length)
        {
            // This may return false, for example with a non-seekable stream, and callers must then
            // fall back to an unknown length.
            return _content.TryCalculateLength(out length);
        }

        /// <summary>
        /// Gets or sets the buffer provider for the content.
        /// </summary>
        public IBufferProvider? BufferProvider
        {
            // The null-conditional operator on _content only covers the period before construction
            // finishes, because both constructors assign the field.
            get => _content?.BufferProvider;
            set => _content.BufferProvider = value;
        }

        /// <summary>
        /// Gets or sets the size of the driver CAB file in bytes
        /// </summary>
        public int DriverCabSize
        {
            // This is the size in bytes reported by the server attribute, which may differ from
            // the number of bytes that ReadContentFromStream actually returns.
            get => OperationAttributes.GetInt("DriverCabSize");
            set => OperationAttributes.SetValue("DriverCabSize", value);
        }

        /// <summary> 
        /// Gets or sets a string that uniquely identifies a PPD driver within a given version.
        /// The printer driver key is unique only within its version (for example, the printer
        /// drivers on version 2.2 might be 22.00_XE, 22.01_XE and so forth). To obtain the unique
        /// printer driver for a given version, use both the PPDIndexVersion and PPDIndexKey together.
        /// W7/2008-R2 and beyond the capability is provided, but driver installation is not (see Appendix S)
        /// </summary>
        public string? DriverIndexKey
        {
            get => OperationAttributes.GetText("DriverIndexKey");
            set => OperationAttributes.SetValue("DriverIndexKey", value);
        }

        /// <summary>
        /// Gets or sets the name of the driver CAB file, if one was provided.
        /// </summary>
        public string? DriverCabFile
        {
            get => OperationAttributes.GetText("DriverCabFile");
            set => OperationAttributes.SetValue("DriverCabFile", value);
        }

        /// <summary>
        /// Gets or sets the name of the driver INF file.
        /// </summary>
        public string? DriverInfFile
        {
            get => OperationAttributes.GetText("DriverInfFile");
            set => OperationAttributes.SetValue("DriverInfFile", value);
        }

        /// <summary>
        /// Gets or sets the driver INF file version.
        /// </summary>
        public string? DriverInfVersion
        {
            get => OperationAttributes.GetText("DriverInfVersion");
            set => OperationAttributes.SetValue("DriverInfVersion", value);
        }

        /// <summary>
        /// Gets or sets the driver options.
        /// </summary>
        public int DriverOptions
        {
            get => OperationAttributes.GetInt("DriverOptions");
            set => OperationAttributes.SetValue("DriverOptions", value);
        }

        /// <summary>
        /// Gets or sets the destination LPD port number to target.
        /// </summary>
        public int LpdPort
        {
            get => OperationAttributes.GetInt("LPDPort");
            set => OperationAttributes.SetValue("LPDPort", value);
        }
    }
}
