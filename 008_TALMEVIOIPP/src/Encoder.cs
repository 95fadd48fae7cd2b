/*
 * Serializes an IPP message as an eight-byte header, then every attribute group, then one
 * end-of-attributes byte, then any document content. The message-level Encode resolves the charset
 * from the operation attributes and builds all groups synchronously into one memory buffer via the
 * per-group Encode. It then writes that buffer in one call. CalculateLength runs the same Encode
 * against a null stream to measure everything except content.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.ValueConverters;
using System;
using System.Buffers.Binary;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.IPP {
    public class Encoder {
        internal const long InvalidLength = -1;

        public ConverterMap ConverterMap { get; }

        public Encoder() {
            ConverterMap = new ConverterMap();
        }

        public Encoder(ConverterMap converterMap) {
            ConverterMap = converterMap;
        }

        private static readonly byte[] EndOfAttrsBytes = new byte[] { (byte) DelimiterTag.EndOfAttrs };

        public async Task<long> CalculateLength(Message msg) {
            long length = 0;
            // Content is measured first because an unmeasurable source makes the total unknown,
            // which is reported as InvalidLength (-1). Messages without content start from 0.
            if (msg is IMessageWithContent contentMessage && !contentMessage.TryCalculateLength(out length)) {
                return InvalidLength;
            }

            length += await Encode(Stream.Null, msg, skipContent: true);
            return length;
        }

        public async Task<long> Encode(Stream stream, Message msg, bool skipContent = false, int chunkLength = 16384, bool encodeUnknownAttributes = false) {

            System.Text.Encoding encoding;
            try {
                // The resulting encoding is used for every attribute name and string value, and an
                // unknown charset name is reported as charset-not-supported.
                encoding = System.Text.Encoding.GetEncoding(msg.OperationAttributes.AttributesCharset);
            }
            catch (ArgumentException) {
                throw new IPPException(StatusCode.ClientErrorCharsetNotSupported, "Unsupported encoding: " + msg.OperationAttributes.AttributesCharset);
            }

            // This is the same layout ReadHeaderAsync decodes: version bytes at 0 and 1, code at
            // 2-3, request id at 4-7.
            var hdrBytes = new byte[8];
            hdrBytes[0] = msg.MajorVersion;
            hdrBytes[1] = msg.MinorVersion;
            Int16Converter.Encode(hdrBytes, 2, msg.OperationOrStatus);
            Int32Converter.Encode(hdrBytes, 4, msg.RequestId);

            await stream.WriteAsync(hdrBytes);
            long written = hdrBytes.Length;

            using var groupMs = new MemoryStream(1024);
            foreach (var set in msg.GetGroupsToEncode()) {
                Encode(groupMs, set, encoding, encodeUnknownAttributes);
            }
            var groupBytes = groupMs.ToArray();
            // Counted from the buffer: collection members are written after a zero value length.
            written += groupBytes.Length;
            await stream.WriteAsync(groupBytes);
            
            groupMs.Position = 0;
            groupMs.SetLength(0);

            await stream.WriteAsync(EndOfAttrsBytes);
            written += 1;

            if (!skipContent && msg is IMessageWithContent contentMessage) {
                written += await contentMessage.WriteContentToStream(stream, chunkLength);
            }

            return written;
        }

        public long Encode(Stream stream, IAttributeSet attrSet, System.Text.Encoding encoding, bool encodeUnknownAttributes = false) {
            long written = 0;
            stream.WriteByte((byte) attrSet.DelimiterTag);
            written++;

            // By default, attributes held in UnknownAttributes are not written; known attributes
            // keep the set's own order.
            var attrs = attrSet.GetOrderedAttributes();
            if (encodeUnknownAttributes) {
                // Unknown attributes will be output after known attributes (regardless of original order)
                attrs.AddRange(attrSet.UnknownAttributes.Values);
            }
          
            foreach (var attr in attrs) {
                if (string.IsNullOrEmpty(attr.Metadata.Name)) {
                    throw new IPPException(StatusCode.ClientErrorBadRequest, "Attribute specified with null/empty name");
                }

                // The name length is measured in encoded bytes, not characters.
                var attrNameLen = StringConverter.Instance.GetLength(encoding, attr.Metadata.Name);
                try {

                    var valueTag = attr.Metadata.ValueTag;

                    if (valueTag == ValueTag.NameNoLang || valueTag == ValueTag.TextNoLang) {
                        // No-language value tags must be transformed to with-language
                        if (attr is TextAttribute txtAttr && txtAttr.HasLanguage()) {
                            // A text or name attribute that carries a language must use the
                            // with-language tag.
                            valueTag = valueTag == ValueTag.NameNoLang ? ValueTag.NameWithLang : ValueTag.TextWithLang;
                        }
                    }

                    var val = attr.GetEncodeValue();
                    // In a 1setOf (integer | rangeOfInteger) each range goes under its own tag.
                    ValueTag TagOf(object? v) => v is IntegerRange ? ValueTag.RangeOfInteger : valueTag;

                    // The leading tag comes from the first list element. For example, an integer
                    // attribute holding [1, 2..5] is tagged integer for 1 and rangeOfInteger for
                    // the range.
                    stream.WriteByte((byte)TagOf(val is System.Collections.IList { Count: > 0 } first ? first[0] : val));
                    written++;
                    Int16Converter.Encode(stream, attrNameLen);
                    written += 2;
                    StringConverter.Instance.WriteValue(stream, encoding, attr.Metadata.Name);
                    written += attrNameLen;

                    if (val is System.Collections.IList valList) {
                        // Write a value for each element of list - subsequent elements are written without name length or indentifier fields
                        for (int i = 0; i < valList.Count; i++) {
                            // Each further value repeats only a tag and a zero name length (3
                            // bytes), which marks it as an additional value of the same attribute.
                            if (i != 0) {
                                stream.WriteByte((byte)TagOf(valList[i]));
                                Int16Converter.Encode(stream, 0);
                                written += 3;
                            }
                            val = valList[i];
                            var converter = ConverterMap.LookupConverter(TagOf(val));
                            var len = converter.GetLength(encoding, val);
                            Int16Converter.Encode(stream, len);
                            written += 2;
                            converter.WriteValue(stream, encoding, val);
                            written += len;
                        }
                    } else {
                        // Single valued attribute
                        var converter = ConverterMap.LookupConverter(TagOf(val));
                        var len = converter.GetLength(encoding, val);
                        Int16Converter.Encode(stream, len);
                        written += 2;
                        converter.WriteValue(stream, encoding, val);
                        written += len;
                    }    
                }
                catch(Exception ex) {
                    // Failures are rethrown with the attribute's name; the empty-name check sits
                    // outside the try and is not wrapped.
                    throw new IPPException(StatusCode.ClientErrorBadRequest, "An error occurred while encoding attribute: " + attr.Metadata.Name, ex);
                }
            }

            return written;
        }
    }
}
