/*
 * Operation attributes for a release-job request: the job-targeted base set plus one optional text
 * attribute named message, tagged TextNoLang.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;

    internal sealed class ReleaseJobOperationsAttrSet : JobOperationAttributeSet
    {
        public ReleaseJobOperationsAttrSet(Uri uri, string charset, string naturalLang)
            : base(uri, charset, naturalLang)
        {
            RegisterPrototypes(new IAttribute[]
            {
                TextAttribute.Prototype("message", ValueTag.TextNoLang),
            });
        }
    }
}
