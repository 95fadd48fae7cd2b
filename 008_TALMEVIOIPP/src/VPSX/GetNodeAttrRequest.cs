using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
using System;


namespace TALMEVIO.IPP.VPSX
{

    /// <summary>
    /// Vendor specific IPP request that asks a server for the attributes of its node
    /// </summary>
    public class GetNodeAttrRequest : BaseServerRequest
    {


        /// <summary>
        /// Uses the vendor operation code with the standard server operation attributes and no
        /// extra prototypes.
        /// </summary>
        public GetNodeAttrRequest(Uri uri, string charset = null, string naturalLang = null) : base(Operation.VpsxGetNodeAttr, new ServerOperationAttributeSet(uri, charset, naturalLang))
        {
        }

    }
}
