/*
 * Holds the running state for decoding one IPP message from a stream: a reusable scratch buffer, a
 * count of consumed bytes, the text encoding, and the attribute currently being assembled along
 * with its target group. Decoder reads each tag byte and passes value tags to DecodeAttribute,
 * which either starts a new attribute or appends another value to the pending one. A pending
 * attribute reaches its group only through CreateCurrentAttribute. That runs when the next named
 * attribute begins, and Decoder also calls it at every delimiter and at the end of input.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Extensions;
using TALMEVIO.IPP.ValueConverters;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.IPP {
    public class DecodeContext {
        private readonly Stream _stream;

        /// <summary>
        /// These flags are kept for the whole message, not per group, and are only checked when
        /// EnsureConformance is on.
        /// </summary>
        private bool _attrsCharsetFound;
        private bool _naturalLangFound;

        public ConverterMap ConverterMap { get; set; } = ConverterMap.DefaultInstance;

        public string CurrentAttribute { get; set; } = string.Empty;

        public ValueTag CurrentTag { get; set; } = ValueTag.Unknown;

        /// <summary>
        /// Every fixed-size and string read shares this scratch buffer. It starts at 256 bytes, is
        /// replaced by an exactly-sized larger one when a read needs more, and never shrinks, so
        /// its contents are only valid until the next read.
        /// </summary>
        private byte[] _buffer = new byte[256];

        public DecodeContext(Stream stream, Encoding? encoding = default) {
            _stream = stream;

            Encoding = encoding ?? Encoding.UTF8;

            // Both properties point at the same placeholder set until a caller assigns other
            // groups, so values seen before any delimiter still have somewhere to go.
            CurrentGroup = UnknownGroup = new UnknownAttributeSet();
        }

        public Encoding Encoding { get; private set; }

        public IAttributeSet CurrentGroup { get; set; }

        public IAttributeSet UnknownGroup { get; set; }

        public object? CurrentValue { get; set; }

        public long BytesRead { get; set; }

        public bool EnsureConformance { get; set; }

        public async Task DecodeAttribute(ValueTag valueTag) {
            var converter = ConverterMap.LookupConverter(valueTag);
            var attrNameLen = await ReadShortAsync();

            /**
             * From RFC:
             * 
             * If the parameter name length is zero, the the value is an additional value
             * (in a 1setOf attribute) to the most recent named attribute encountered
             */
            if (attrNameLen == 0) {
                // A name length of zero means an additional value. The value length and value
                // follow, and CurrentAttribute and CurrentTag stay unchanged, so the attribute
                // keeps the name and tag of its first value.
                var valLen = await ReadShortAsync();

                object? val = null;
                try {
                    val = await converter.ReadValueAsync(this, valLen);
                } catch (Exception ex) {
                    // Wrap underlying exceptions in more descriptive ones
                    throw new IPPException(StatusCode.ClientErrorBadRequest, $"Error decoding IPP value - Attribute = {CurrentAttribute}, Len = {valLen}", ex);
                }

                // Convert to a list if necessary (change this attribute to a 1setOf attribute)
                List<object?> vals;
                // A scalar pending value is wrapped into a new list first. For example, a value 3
                // followed by an additional value 5 leaves CurrentValue as [3, 5], and a third
                // value appends to that same list.
                vals = (CurrentValue is not List<object?> h)
                        ? (CurrentValue != null ? new List<object?>() { CurrentValue } : new List<object?>())
                        : h;
                
                vals.Add(val);
                CurrentValue = vals;
                return;
            }

            /**
             * So now we know this is a new attribute.  Decode into the "current" values
             * and wait for the next attribute name.
             */
            CreateCurrentAttribute();

            // The previous attribute has just been committed, which matters for two reasons: this
            // read overwrites CurrentAttribute, and the encoding it uses may have been switched by
            // that commit.
            CurrentAttribute = await ReadStringAsync(attrNameLen);

            CurrentTag = valueTag;

            var len = await ReadShortAsync();

            try {
                var val = await converter.ReadValueAsync(this, len);
                CurrentValue = val;
            } catch (Exception ex) {
                // Wrap underlying exceptions in more descriptive ones
                throw new IPPException(StatusCode.ClientErrorBadRequest, $"Error decoding IPP value - Attribute = {CurrentAttribute}, Len = {len}", ex);
            }
        }

        internal void CreateCurrentAttribute() {
            // Nothing is committed unless a group, a non-empty name and a non-null value are all
            // present. Because name and value are cleared afterwards, a second call with nothing
            // new does nothing, which lets Decoder call this freely.
            if (CurrentGroup != null && !string.IsNullOrEmpty(CurrentAttribute) && CurrentValue != null) {
                var prototype = CurrentGroup.GetPrototype(CurrentAttribute);

                // With no prototype for this name, the attribute type is inferred from the wire
                // tag and the value's shape. The result is stored in UnknownAttributes by name,
                // where a repeated name replaces the earlier entry.
                if (prototype == null) {
                    // Create a prototype to hold the attr name and type and clone it with the current value
                    prototype = CreateUnknownAttributePrototype();
                    CurrentGroup.UnknownAttributes[CurrentAttribute] = prototype.CloneWithValue(CurrentValue);
                }
                else {
                    // For known names, out-of-band values go into OutOfBandAttributes under the
                    // prototype's name instead of becoming typed attributes. Other values are
                    // added only when CloneWithValue returns non-null.
                    if (CurrentValue is OutOfBandValue oobVal) {
                        CurrentGroup.OutOfBandAttributes[prototype.Metadata.Name] = oobVal;
                    }
                    else {
                        var attr = prototype.CloneWithValue(CurrentValue);
                        if (attr != null) {
                            CurrentGroup.Add(attr);
                        }
                    }
                }

                var isCharsetAttribute = "attributes-charset".Equals(CurrentAttribute);
                if (isCharsetAttribute) {
                    _attrsCharsetFound = true;
                    try {
                        // The charset attribute's own value was decoded with the previous
                        // encoding, and every later name and string uses the new one. A name .NET
                        // does not recognise becomes a charset-not-supported error.
                        Encoding = Encoding.GetEncoding(CurrentValue.ToString()!);
                    }
                    catch (ArgumentException) {
                        throw new IPPException(StatusCode.ClientErrorCharsetNotSupported, $"'{CurrentValue}' character set is not supported");
                    }
                }

                if (EnsureConformance) {
                    // The first committed attribute must be attributes-charset, and every later
                    // one must be attributes-natural-language or come after it. For example,
                    // charset followed by natural-language passes, while charset followed by
                    // requesting-user-name throws.
                    if (!_attrsCharsetFound) {
                        throw new IPPException(StatusCode.ClientErrorBadRequest, "'attributes-charset' was not the first attribute");
                    }

                    if (!isCharsetAttribute) {
                        _naturalLangFound = _naturalLangFound || "attributes-natural-language".Equals(CurrentAttribute);

                        if (!_naturalLangFound) {
                            throw new IPPException(StatusCode.ClientErrorBadRequest, "'attributes-natural-language' was not the second attribute");
                        }
                    }
                }

                CurrentAttribute = null!;
                CurrentValue = null;
            }
        }

        private IAttribute CreateUnknownAttributePrototype() {
            var name = CurrentAttribute;
            var valTag = CurrentTag;
            // Whether the value is a list depends on whether additional values were appended. The
            // dateTime, octetString and collection tags map to one type either way, and unlisted
            // tags become text.
            var isList = CurrentValue is List<object?>;

            switch (valTag) {
                case ValueTag.Boolean:
                    return isList ? BooleanListAttribute.Prototype(name, valTag) : BooleanAttribute.Prototype(name);
                case ValueTag.DateTime:
                    return DateTimeAttribute.Prototype(name);
                case ValueTag.Integer:
                case ValueTag.Enum:
                    return isList ? IntegerListAttribute.Prototype(name, valTag) : IntegerAttribute.Prototype(name, valTag);
                case ValueTag.OctetString:
                    return OctetAttribute.Prototype(name, valTag);
                case ValueTag.RangeOfInteger:
                    return isList ? IntegerRangeListAttribute.Prototype(name, valTag) : IntegerRangeAttribute.Prototype(name, valTag);
                case ValueTag.Resolution:
                    return isList ? ResolutionListAttribute.Prototype(name, valTag) : ResolutionAttribute.Prototype(name, valTag);
                case ValueTag.Uri:
                    return isList ? UriListAttribute.Prototype(name) : UriAttribute.Prototype(name);
                case ValueTag.BeginCollection:
                    return CollectionAttribute.Prototype(name);
                default:
                    return isList ? TextListAttribute.Prototype(name, valTag) : TextAttribute.Prototype(name, valTag);
            }
        }

        public async Task FillBufferAsync(int length) {
            // Grow buffer if not big enough
            if (length > _buffer.Length) {
                _buffer = new byte[length];
            }

            await _stream.ReadFullLengthAsync(_buffer, 0, length);
            BytesRead += length;
        }

        public async Task<string> ReadStringAsync(int length) {
            if (length == 0) {
                return string.Empty;
            }
            await FillBufferAsync(length);
            return Encoding.GetString(_buffer, 0, length);
        }

        public async Task<byte?> TryReadByteAsync() {
            // At end of stream this returns null instead of throwing, which is how Decoder's loop
            // detects that input has run out between tags.
            var bytesRead = await _stream.ReadAsync(_buffer.AsMemory(0,1));
            if (bytesRead < 1) {
                return null;
            }

            BytesRead += bytesRead;
            return _buffer[0];
        }

        public async Task<byte> ReadByteAsync() {
            var bytesRead = await _stream.ReadAsync(_buffer.AsMemory(0, 1));
            if (bytesRead < 1) {
                throw new IPPException(StatusCode.ServerErrorInternalError, "Failed to read IPP byte value");
            }

            BytesRead += bytesRead;
            return _buffer[0];
        }

        public async Task<bool> ReadBoolAsync() {
            var bytesRead = await _stream.ReadAsync(_buffer.AsMemory(0,1));
            if (bytesRead < 1) {
                throw new IPPException(StatusCode.ServerErrorInternalError, "Failed to read IPP boolean value");
            }

            BytesRead += bytesRead;
            // Only a byte equal to 1 reads as true; 0 and every other byte value read as false.
            return _buffer[0] == 1;
        }

        public async Task<short> ReadShortAsync() {
            return await ReadBufferAsync(2, static buffer => Int16Converter.Decode(buffer, 0));
        }

        public async Task<int> ReadIntAsync() {
            return await ReadBufferAsync(4, static buffer => Int32Converter.Decode(buffer, 0));
        }

        public async Task<TResult> ReadBufferAsync<TResult>(int length, Func<byte[], TResult> func) {
            await FillBufferAsync(length);
            // The func receives the shared scratch buffer, so it must copy out what it needs
            // instead of keeping the array.
            return func(_buffer);
        }

        public async Task<byte[]> ReadBufferAsync(int length) {
            if (length == 0) {
                return Array.Empty<byte>();
            }

            // This overload allocates a fresh array, so the caller owns the result and it survives
            // later reads.
            var vals = new byte[length];

            await _stream.ReadFullLengthAsync(vals, 0, length);

            BytesRead += length;
            return vals;
        }

        public async Task<Header> ReadHeaderAsync() {
            // The byte layout is major version, minor version, a two-byte operation or status
            // code, then a four-byte request id.
            return await ReadBufferAsync(8,
                buffer => new Header {
                    MajorVersion = buffer[0],
                    MinorVersion = buffer[1],
                    OperationOrStatus = Int16Converter.Decode(buffer, 2),
                    RequestId = Int32Converter.Decode(buffer, 4),
                }
            );
        }
    }
}
