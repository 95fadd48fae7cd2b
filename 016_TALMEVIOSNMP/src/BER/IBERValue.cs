namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// An ASN.1 BER value. BERCodec writes the tag and length; the value itself only reads and
    /// writes its content octets.
    /// </summary>
    public interface IBERValue
    {
        /// <summary>
        /// Gets the identifier tag of this value.
        /// </summary>
        BERIdentifierTag GetTag();

        /// <summary>
        /// Gets the number of content octets, without tag and length.
        /// </summary>
        int GetContentLength();

        /// <summary>
        /// Decodes len_ content octets starting at offset_.
        /// </summary>
        void ReadContent(byte[] buffer_, int offset_, int len_);

        /// <summary>
        /// Encodes the content into len_ octets starting at offset_; len_ is the value returned by
        /// GetContentLength.
        /// </summary>
        void WriteContent(byte[] buffer_, int offset_, int len_);
    }
}
