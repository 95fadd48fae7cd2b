/*
 * Defines a request with Operation.None whose operation attribute set adds nothing to its base. It
 * forwards the attribute name used for the URI ("uri" by default), the charset and the natural
 * language.
 */
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    public class EmptyRequest : global::TALMEVIO.IPP.Request
    {
        public EmptyRequest(string uriAttr = "uri", string charset = null, string naturalLang = null)
            : base(Operation.None, new EmptyOperationAttributeSet(uriAttr, charset, naturalLang)) { }

        private class EmptyOperationAttributeSet : global::TALMEVIO.IPP.Attributes.OperationAttributeSet
        {
            public EmptyOperationAttributeSet(string uriAttr = "uri", string charset = null, string naturalLang = null)
                : base(uriAttr, charset, naturalLang) { }
        }
    }
}
