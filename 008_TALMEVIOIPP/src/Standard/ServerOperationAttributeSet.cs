/*
 * Operation-attribute set for server-targeted requests. It passes the name server-uri to the base
 * and stores the URI, throwing on null.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;

    public class ServerOperationAttributeSet : OperationAttributeSet
    {
        public ServerOperationAttributeSet(Uri uri, string charset = null, string natLang = null)
            : base("server-uri", charset, natLang)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri), "Cannot create a server request without a URI");
        }
    }
}
