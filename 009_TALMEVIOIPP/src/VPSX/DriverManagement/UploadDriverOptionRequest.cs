/*
 * Builds a server-level request that uploads a driver option file, taking its body either from a
 * file path or from a caller's stream. The body is held in one FileOrStreamContent, and the
 * IMessageWithContent members simply forward to it. The fix level, user, host and file name are
 * sent as operation attributes registered by the nested attribute set.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    public class UploadDriverOptionRequest : BaseServerRequest, IMessageWithContent
    {
        private readonly FileOrStreamContent _content;

        public string FilePath => this._content.FilePath;

        public Stream Stream => this._content.Stream;

        /// <summary>
        /// The base constructor runs first, so the attribute set is created even when path
        /// validation then throws. A null or empty path gives ArgumentException, and a path with no
        /// existing file gives FileNotFoundException. The existence check happens only here, at
        /// construction.
        /// </summary>
        public UploadDriverOptionRequest(
          string path,
          Uri uri,
          string charset = null,
          string naturalLang = null)
          : base(Operation.VpsxUploadDriverOption, (ServerOperationAttributeSet) new UploadDriverOptionRequest.UploadDriverOptionReqOperationAttrSet(uri, charset, naturalLang))
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("The file path cannot be null or empty.", nameof(path));
            if (!File.Exists(path))
                throw new FileNotFoundException("The specified file path does not exist.", path);
            this._content = new FileOrStreamContent(path);
        }

        public UploadDriverOptionRequest(
          Stream stream,
          Uri uri,
          string charset = null,
          string naturalLang = null)
          : base(Operation.VpsxUploadDriverOption, (ServerOperationAttributeSet) new UploadDriverOptionRequest.UploadDriverOptionReqOperationAttrSet(uri, charset, naturalLang))
        {
            // Only null is rejected; the stream's position and readability are not checked here.
            ArgumentNullException.ThrowIfNull((object) stream, nameof(stream));
            this._content = new FileOrStreamContent(stream);
        }

        public int PDMFixLevel
        {
            get => this.OperationAttributes.GetInt("PDMFixLvl", 0);
            set => this.OperationAttributes.SetValue("PDMFixLvl", (object) value);
        }

        public string UploadUser
        {
            get => this.OperationAttributes.GetText("UploadUser");
            set => this.OperationAttributes.SetValue("UploadUser", (object) value);
        }

        public string UploadHost
        {
            get => this.OperationAttributes.GetText("UploadHost");
            set => this.OperationAttributes.SetValue("UploadHost", (object) value);
        }

        /// <summary>
        /// UploadFilename is a separate attribute, and nothing in this class fills it from the path
        /// given to the constructor.
        /// </summary>
        public string UploadFilename
        {
            get => this.OperationAttributes.GetText("UploadFilename");
            set => this.OperationAttributes.SetValue("UploadFilename", (object) value);
        }

        /// <summary>
        /// Returns the delegated task unchanged; chunkSize and the returned count are handled by
        /// FileOrStreamContent.
        /// </summary>
        public Task<long> WriteContentToStream(Stream stream, int chunkSize)
        {
            return this._content.WriteContentToStream(stream, chunkSize);
        }

        public Task<long> ReadContentFromStream(Stream stream)
        {
            return this._content.ReadContentFromStream(stream);
        }

        public bool TryCalculateLength(out long length)
        {
            return this._content.TryCalculateLength(out length);
        }

        /// <summary>
        /// Internal rather than private, and derived from ServerOperationAttributeSet rather than
        /// the printer attribute set used by the other requests here. It registers four prototypes
        /// after the base has taken uri, charset and natLang.
        /// </summary>
        internal sealed class UploadDriverOptionReqOperationAttrSet : ServerOperationAttributeSet
        {
            public UploadDriverOptionReqOperationAttrSet(
              Uri uri,
              string charset = null,
              string natLang = null)
              : base(uri, charset, natLang)
            {
                this.RegisterPrototypes(UploadDriverOptionRequest.UploadDriverOptionReqOperationAttrSet._prototypes);
            }

            private static readonly IAttribute[] _prototypes = new IAttribute[4]
            {
        (IAttribute) IntegerAttribute.Prototype("PDMFixLvl", ValueTag.Integer),
        (IAttribute) TextAttribute.Prototype("UploadUser", ValueTag.TextNoLang),
        (IAttribute) TextAttribute.Prototype("UploadHost", ValueTag.TextNoLang),
        (IAttribute) TextAttribute.Prototype("UploadFilename", ValueTag.TextNoLang)
            };
        }
    }
}
