/*
 * Builds the operation group of a request. On construction it registers prototypes for the
 * charset, language, user name, requested-attributes and status fields, then sets the charset
 * ("utf-8") and natural language ("en-us"), so these two sit first in the encoding order. The
 * protected constructor adds a URI-valued attribute under a caller-chosen name. The typed
 * properties read through the base getters and write through SetValue, where null removes the
 * attribute.
 */
using System.Collections.Generic;

namespace TALMEVIO.IPP.Attributes
{
    public class OperationAttributeSet : AttributeSet
    {
        public override AttributeSetType GetSetType() => AttributeSetType.Operation;

        protected override DelimiterTag GetDelimiterTag() => DelimiterTag.OperationAttrs;

        public OperationAttributeSet(string? charset=null, string? naturalLang=null)
            : base()
        {
            // This passes the static array declared below, not the base class's private dictionary
            // of the same name.
            RegisterPrototypes(_prototypes);
            // Goes through SetValue, so each default becomes a TextAttribute with the Charset or
            // NaturalLang tag taken from the prototype.
            AttributesCharset = charset ?? "utf-8";
            AttributesNaturalLang = naturalLang ?? "en-us";
        }

        /// <summary>
        /// The chained constructor runs first, so the charset and language are already placed
        /// before any URI value is added. This keeps them ahead of it in the order.
        /// </summary>
        protected OperationAttributeSet(string uriAttr, string? charset=null, string? naturalLang=null)
            : this(charset, naturalLang)
        {
            UriAttr = uriAttr ?? "uri";
            RegisterPrototypes(new[] { UriAttribute.Prototype(uriAttr) });
        }

        public string UriAttr { get; }

        /// <summary>
        /// Setting a Uri stores its original text through the URI prototype. Setting null removes
        /// the attribute.
        /// </summary>
        public System.Uri? Uri { get => GetUri(UriAttr); set => SetValue(UriAttr, value); }

        public string? AttributesCharset { get => GetText("attributes-charset"); set => SetValue("attributes-charset", value); }

        public string? AttributesNaturalLang { get => GetText("attributes-natural-language"); set => SetValue("attributes-natural-language", value); }

        public string? RequestingUserName { get => GetText("requesting-user-name"); set => SetValue("requesting-user-name", value); }

        /// <summary>
        /// A list becomes a TextListAttribute tagged Keyword, and a single string becomes a
        /// one-element list. Reading a lone text attribute also yields a one-element list.
        /// </summary>
        public IReadOnlyList<string>? RequestedAttributes { get => GetTextList("requested-attributes"); set => SetValue("requested-attributes", value); }

        public string? StatusMessage { get => GetText("status-message"); set => SetValue("status-message", value); }

        public string? DetailedStatusMessage { get => GetText("detailed-status-message"); set => SetValue("detailed-status-message", value); }

        /// <summary>
        /// Shared by every instance; each constructor registers the same prototype objects.
        /// </summary>
        private static IAttribute[] _prototypes = new IAttribute[]
        {
            TextAttribute.Prototype("attributes-charset", ValueTag.Charset),
            TextAttribute.Prototype("attributes-natural-language", ValueTag.NaturalLang),
            TextAttribute.Prototype("requesting-user-name", ValueTag.NameNoLang),
            TextListAttribute.Prototype("requested-attributes", ValueTag.Keyword),
            TextAttribute.Prototype("status-message", ValueTag.TextNoLang),
            TextAttribute.Prototype("detailed-status-message", ValueTag.TextNoLang)
        };
    }
}
