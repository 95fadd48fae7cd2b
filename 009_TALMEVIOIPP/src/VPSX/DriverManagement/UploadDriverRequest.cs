/*
 * Builds the request that sends a printer driver to the server. The driver bytes go as message
 * content, and operation attributes describe them. Both constructors pass the upload operation and
 * a nested operation attribute set that adds driver-specific names to the standard server ones
 * built from the URI, charset and natural language. The driver comes either from a file path that
 * must exist or from a non-null stream, and either one is wrapped in a FileOrStreamContent held
 * for the life of the request. Writing, reading and length calculation are passed straight to that
 * content object, while the typed properties read and write the extra operation attributes by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    /// <summary>
    /// The IMessageWithContent members are WriteContentToStream, ReadContentFromStream and
    /// TryCalculateLength, and each forwards to _content.
    /// </summary>
    public class UploadDriverRequest : BaseServerRequest, IMessageWithContent
    {
        /// <summary>
        /// Sets up an UploadDriverRequest.
        /// </summary>
        /// <param name="driverPath">The path to the driver</param>
        /// <param name="uri">The URI of the printer.</param>
        /// <param name="charset">The character set.</param>
        /// <param name="naturalLang">The natural language.</param>
        public UploadDriverRequest(
            string driverPath,
            Uri uri,
            string charset = null,
            string naturalLang = null)
            : base(
                Operation.VpsxUploadDriver,
                new UploadDriverReqOperationAttrSet(
                    uri,
                    charset,
                    naturalLang)
            )
        {
            // The base constructor has already built the operation attribute set by the time these
            // checks run. An empty string also raises ArgumentNullException, not
            // ArgumentException.
            if (string.IsNullOrEmpty(driverPath))
            {
                throw new ArgumentNullException("driverPath", "The driver path cannot be null or empty.");
            }
            // Existence is checked only here, at construction. The path is then handed to
            // FileOrStreamContent and exposed through DriverPath.
            if (!System.IO.File.Exists(driverPath))
            {
                throw new System.IO.FileNotFoundException("The specified driver path does not exist.", driverPath);
            }
            this._content = new FileOrStreamContent(driverPath);
            
        }

        /// <summary>
        /// Sets up an UploadDriverRequest.
        /// </summary>
        /// <param name="driverStream">The stream containing the driver data.</param>
        /// <param name="uri">The URI of the printer.</param>
        /// <param name="charset">The character set.</param>
        /// <param name="naturalLang">The natural language.</param>
        public UploadDriverRequest(
            System.IO.Stream driverStream,
            Uri uri,
            string charset = null,
            string naturalLang = null)
            : base(
                Operation.VpsxUploadDriver,
                new UploadDriverReqOperationAttrSet(
                    uri,
                    charset,
                    naturalLang)
            )
        {
            // The stream overload checks only for null. It does not look at whether the stream can
            // be read or where its position is.
            ArgumentNullException.ThrowIfNull(driverStream, nameof(driverStream));
            this._content = new FileOrStreamContent(driverStream);
        }
        /// <summary>
        /// Forwards to the content object, which writes in chunks of chunkSize bytes and returns
        /// the byte count it reports.
        /// </summary>
        public Task<long> WriteContentToStream(System.IO.Stream stream, int chunkSize)
        {
            return _content.WriteContentToStream(stream, chunkSize);
        }

        public Task<long> ReadContentFromStream(System.IO.Stream stream)
        {
            return _content.ReadContentFromStream(stream);
        }

        /// <summary>
        /// Gets the path to the driver.
        /// </summary>
        public string DriverPath
        {
            // Which source is set depends on the constructor used. The path constructor gives
            // FileOrStreamContent a path and the stream constructor gives it a stream, so only one
            // of DriverPath and DriverStream comes from the caller's argument.
            get { return _content.FilePath; }
        }

        public System.IO.Stream DriverStream
        {
            get { return _content.Stream; }
        }

        /// <summary>
        /// Calculates the length of the content to send.
        /// </summary>
        /// <param name="length">The length of the content.</param>
        /// <returns>True if the length could be calculated.</returns>
        public bool TryCalculateLength(out long length)
        {
            // Forwards to the content object, which works from the file for a path and from the
            // stream for a stream.
            return _content.TryCalculateLength(out length);
        }

        /// <summary>
        /// Extends the standard server operation attributes with the upload names. It is internal
        /// and sealed, and is created only by the two constructors above.
        /// </summary>
        internal sealed class UploadDriverReqOperationAttrSet : ServerOperationAttributeSet
        {
            public UploadDriverReqOperationAttrSet(
                 Uri uri,
                 string charset = null,
                 string naturalLang = null
                 )
                 : base(uri, charset, naturalLang)
            {
                // The static array below is initialized before this constructor can read it, even
                // though it is declared after it in the source.
                RegisterPrototypes(_prototypes);
            }

            /// <summary>
            /// Twenty names, each used by exactly one property of the outer class, with a getter
            /// that matches its kind: IntegerAttribute with GetInt, TextAttribute with GetText, and
            /// the list prototypes with GetTextList or GetIntList. Adding a property means adding
            /// its prototype here with the same name and kind.
            /// </summary>
            private static readonly IAttribute[] _prototypes = new IAttribute[] {
                IntegerAttribute.Prototype("PDMFixLvl"),
                TextListAttribute.Prototype("PrinterManufacturer"),
                TextListAttribute.Prototype("PrinterModel"),
                TextListAttribute.Prototype("InstallPlatform"),
                TextListAttribute.Prototype("InstallVersions"),
                TextAttribute.Prototype("PrinterOptions"),
                TextAttribute.Prototype("UploadUser"),
                TextAttribute.Prototype("UploadHost"),
                IntegerAttribute.Prototype("UploadLCID"),
                TextAttribute.Prototype("UploadPlatform"),
                TextAttribute.Prototype("UploadLanguage"),
                IntegerAttribute.Prototype("UploadOSMajVersion"),
                IntegerAttribute.Prototype("UploadOSMinVersion"),
                TextAttribute.Prototype("InfFilename"),
                TextAttribute.Prototype("InfVersion"),
                IntegerAttribute.Prototype("DriverOptions"),
                IntegerListAttribute.Prototype("InfLangLCIDs"),
                TextListAttribute.Prototype("InfLangTags"),
                IntegerListAttribute.Prototype("InfLangRejectLCIDs"),
                TextListAttribute.Prototype("InfLangRejectTags"),
            };
        }

        /// <summary>
        /// These properties work through the inherited OperationAttributes, using names registered
        /// by the nested set. Several wire names are shorter than their properties, as with
        /// PDMFixLvl here and UploadOSMajVersion and InfLangLCIDs below. Integer getters pass 0 as
        /// the fallback.
        /// </summary>
        public int PDMFixLevel
        {
            get { return OperationAttributes.GetInt("PDMFixLvl", 0); }
            set { OperationAttributes.SetValue("PDMFixLvl", value); }
        }
        /// <summary>
        /// List-valued properties take and return IReadOnlyList, and each setter passes the
        /// caller's list straight to SetValue.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> PrinterManufacturer
        {
            get { return OperationAttributes.GetTextList("PrinterManufacturer"); }
            set { OperationAttributes.SetValue("PrinterManufacturer", value); }
        }
        public System.Collections.Generic.IReadOnlyList<string> PrinterModel
        {
            get { return OperationAttributes.GetTextList("PrinterModel"); }
            set { OperationAttributes.SetValue("PrinterModel", value); }
        }
        public System.Collections.Generic.IReadOnlyList<string> InstallPlatform
        {
            get { return OperationAttributes.GetTextList("InstallPlatform"); }
            set { OperationAttributes.SetValue("InstallPlatform", value); }
        }
        public System.Collections.Generic.IReadOnlyList<string> InstallVersions
        {
            get
            {
                return OperationAttributes.GetTextList("InstallVersions");
            }
            set
            {
                OperationAttributes.SetValue("InstallVersions", value);
            }
        }
        public string PrinterOptions
        {
            get { return OperationAttributes.GetText("PrinterOptions"); }
            set { OperationAttributes.SetValue("PrinterOptions", value); }
        }
        public string UploadUser
        {
            get { return OperationAttributes.GetText("UploadUser"); }
            set { OperationAttributes.SetValue("UploadUser", value); }
        }
        public string UploadHost
        {
            get { return OperationAttributes.GetText("UploadHost"); }
            set { OperationAttributes.SetValue("UploadHost", value); }
        }
        public int UploadLCID
        {
            get { return OperationAttributes.GetInt("UploadLCID", 0); }
            set { OperationAttributes.SetValue("UploadLCID", value); }
        }
        /// <summary>
        /// UploadLanguage and UploadPlatform come in the opposite order to their prototypes. Order
        /// does not matter here, since every lookup is by name.
        /// </summary>
        public string UploadLanguage
        {
            get { return OperationAttributes.GetText("UploadLanguage"); }
            set { OperationAttributes.SetValue("UploadLanguage", value); }
        }
        public string UploadPlatform
        {
            get { return OperationAttributes.GetText("UploadPlatform"); }
            set { OperationAttributes.SetValue("UploadPlatform", value); }
        }
        public int UploadOSMajorVersion
        {
            get { return OperationAttributes.GetInt("UploadOSMajVersion", 0); }
            set { OperationAttributes.SetValue("UploadOSMajVersion", value); }
        }
        public int UploadOSMinorVersion
        {
            get { return OperationAttributes.GetInt("UploadOSMinVersion", 0); }
            set { OperationAttributes.SetValue("UploadOSMinVersion", value); }
        }
        public string InfFilename
        {
            get { return OperationAttributes.GetText("InfFilename"); }
            set { OperationAttributes.SetValue("InfFilename", value); }
        }
        public string InfVersion
        {
            get { return OperationAttributes.GetText("InfVersion"); }
            set { OperationAttributes.SetValue("InfVersion", value); }
        }
        public int DriverOptions
        {
            get { return OperationAttributes.GetInt("DriverOptions", 0); }
            set { OperationAttributes.SetValue("DriverOptions", value); }
        }
        /// <summary>
        /// The reject lists pair with the accept lists, InfLangRejectLCIDs with InfLangLCIDs and
        /// InfLangRejectTags with InfLangTags. Each is stored under its own name.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<int> InfLanguageLCIDs
        {
            get { return OperationAttributes.GetIntList("InfLangLCIDs"); }
            set { OperationAttributes.SetValue("InfLangLCIDs", value); }
        }

        public System.Collections.Generic.IReadOnlyList<string> InfLanguageTags
        {
            get { return OperationAttributes.GetTextList("InfLangTags"); }
            set { OperationAttributes.SetValue("InfLangTags", value); }
        }

        public System.Collections.Generic.IReadOnlyList<int> InfLanguageRejectLCIDs
        {
            get { return OperationAttributes.GetIntList("InfLangRejectLCIDs"); }
            set { OperationAttributes.SetValue("InfLangRejectLCIDs", value); }
        }
        public System.Collections.Generic.IReadOnlyList<string> InfLanguageRejectTags
        {
            get { return OperationAttributes.GetTextList("InfLangRejectTags"); }
            set { OperationAttributes.SetValue("InfLangRejectTags", value); }
        }
        /// <summary>
        /// Assigned once by whichever constructor runs and never replaced. Every content method and
        /// both source properties read it.
        /// </summary>
        private readonly FileOrStreamContent _content;
    }

}
