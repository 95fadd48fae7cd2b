/*
 * Builds the request and response for the VPSX start-PPQ operation on the shared IPP request,
 * response and attribute-set classes. StartPPQRequest keeps printer, recipient, PPQ name and job
 * ids in a StartPPQOperationAttrSet and an optional PPQJobAttributes group; its properties read
 * and write those sets by attribute name, so each name must match a registered prototype. The job
 * group is handed out by CreateGroup for JobAttrs delimiters and encoded only when it holds
 * values. StartPPQResponse holds one PPQResponse printer-attribute group carrying the printer and
 * PPQ names, always encoded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.PPQ
{
    /// <summary>
    /// Job-attribute group for a start-PPQ request: a retain count, sixteen free text fields, three
    /// flags, a product code and a flag for retained jobs.
    /// </summary>
    public class PPQJobAttributes : JobAttributeSet
    {
        public PPQJobAttributes()
        {
            // Flags use VpsxBooleanAttribute prototypes, which take no value tag here, and are
            // read back through GetVpsxBoolean; retain is the only integer and every other entry
            // is plain text.
            RegisterPrototypes(new IAttribute[] 
            {
                IntegerAttribute.Prototype("retain", ValueTag.Integer),
                TextAttribute.Prototype("udata1", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata2", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata3", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata4", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata5", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata6", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata7", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata8", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata9", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata10", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata11", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata12", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata13", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata14", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata15", ValueTag.TextNoLang),
                TextAttribute.Prototype("udata16", ValueTag.TextNoLang),
                VpsxBooleanAttribute.Prototype("print-keep"),
                VpsxBooleanAttribute.Prototype("force-duplex"),
                VpsxBooleanAttribute.Prototype("force-mono"),
                TextAttribute.Prototype("product-code", ValueTag.TextNoLang),
                VpsxBooleanAttribute.Prototype("ignore-retained-jobs")
            });
        }

        /// <summary>
        /// VPSX.Retain
        /// </summary>
        public int Retain
        {
            // Read as an integer, matching the Integer prototype registered for "retain".
            get
            {
                return GetInt("retain");
            }
            set
            {
                SetValue("retain", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA1
        /// </summary>
        public string UDATA1
        {
            // The sixteen UDATA properties differ only in the attribute name; each name must match
            // one registered above.
            get
            {
                return GetText("udata1");
            }
            set
            {
                SetValue("udata1", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA2
        /// </summary>
        public string UDATA2
        {
            get
            {
                return GetText("udata2");
            }
            set
            {
                SetValue("udata2", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA3
        /// </summary>
        public string UDATA3
        {
            get
            {
                return GetText("udata3");
            }
            set
            {
                SetValue("udata3", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA4
        /// </summary>
        public string UDATA4
        {
            get
            {
                return GetText("udata4");
            }
            set
            {
                SetValue("udata4", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA5
        /// </summary>
        public string UDATA5
        {
            get
            {
                return GetText("udata5");
            }
            set
            {
                SetValue("udata5", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA6
        /// </summary>
        public string UDATA6
        {
            get
            {
                return GetText("udata6");
            }
            set
            {
                SetValue("udata6", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA7
        /// </summary>
        public string UDATA7
        {
            get
            {
                return GetText("udata7");
            }
            set
            {
                SetValue("udata7", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA8
        /// </summary>
        public string UDATA8
        {
            get
            {
                return GetText("udata8");
            }
            set
            {
                SetValue("udata8", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA9
        /// </summary>
        public string UDATA9
        {
            get
            {
                return GetText("udata9");
            }
            set
            {
                SetValue("udata9", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA10
        /// </summary>
        public string UDATA10
        {
            get
            {
                return GetText("udata10");
            }
            set
            {
                SetValue("udata10", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA11
        /// </summary>
        public string UDATA11
        {
            get
            {
                return GetText("udata11");
            }
            set
            {
                SetValue("udata11", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA12
        /// </summary>
        public string UDATA12
        {
            get
            {
                return GetText("udata12");
            }
            set
            {
                SetValue("udata12", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA13
        /// </summary>
        public string UDATA13
        {
            get
            {
                return GetText("udata13");
            }
            set
            {
                SetValue("udata13", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA14
        /// </summary>
        public string UDATA14
        {
            get
            {
                return GetText("udata14");
            }
            set
            {
                SetValue("udata14", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA15
        /// </summary>
        public string UDATA15
        {
            get
            {
                return GetText("udata15");
            }
            set
            {
                SetValue("udata15", value);
            }
        }

        /// <summary>
        /// VPSX.UDATA16
        /// </summary>
        public string UDATA16
        {
            get
            {
                return GetText("udata16");
            }
            set
            {
                SetValue("udata16", value);
            }
        }

        /// <summary>
        /// VPSX.PrintKeep
        /// </summary>
        public bool PrintKeep
        {
            get
            {
                // Read with GetVpsxBoolean rather than a generic accessor, matching the
                // VpsxBooleanAttribute prototype for "print-keep"; the other flags below follow
                // the same pattern.
                return GetVpsxBoolean("print-keep");
            }
            set
            {
                SetValue("print-keep", value);
            }
        }

        /// <summary>
        /// VPSX.ForceDuplex
        /// </summary>
        public bool ForceDuplex
        {
            get
            {
                return GetVpsxBoolean("force-duplex");
            }
            set
            {
                SetValue("force-duplex", value);
            }
        }

        /// <summary>
        /// VPSX.ForceMono
        /// </summary>
        public bool ForceMono
        {
            get
            {
                return GetVpsxBoolean("force-mono");
            }
            set
            {
                SetValue("force-mono", value);
            }
        }

        /// <summary>
        /// VPSX.ProductCode
        /// </summary>
        public string ProductCode
        {
            // Text value, registered with the TextNoLang tag like the udata fields.
            get
            {
                return GetText("product-code");
            }
            set
            {
                SetValue("product-code", value);
            }
        }

        /// <summary>
        /// VPSX.IgnoreRetainedJobs
        /// </summary>
        public bool IgnoreRetainedJobs
        {
            get
            {
                return GetVpsxBoolean("ignore-retained-jobs");
            }
            set
            {
                SetValue("ignore-retained-jobs", value);
            }
        }
    }
    
    /// <summary>
    /// Printer-attribute group returned by StartPPQResponse, holding the printer name and the PPQ
    /// name as text.
    /// </summary>
    public class PPQResponse : PrinterAttributeSet
    {
        /// <summary>
        /// One static array shared by every instance and registered in each constructor.
        /// </summary>
        private static IAttribute[] _prototypes = new IAttribute[]
        {
            TextAttribute.Prototype("prtr-name", ValueTag.TextNoLang),
            TextAttribute.Prototype("ppq-name", ValueTag.TextNoLang),
        };

        public PPQResponse()
        {
            RegisterPrototypes(_prototypes);
        }

        public string PrinterName
        {
            get
            {
                return GetText("prtr-name");
            }
            set
            {
                SetValue("prtr-name", value);
            }
        }

        public string PPQName
        {
            get
            {
                return GetText("ppq-name");
            }
            set
            {
                SetValue("ppq-name", value);
            }
        }
    }
    
    /// <summary>
    /// Request for Operation.VpsxStartPPQ; the PPQ name and job ids are optional operation
    /// attributes set after construction, while printer and recipient are always written by the
    /// constructor.
    /// </summary>
    public class StartPPQRequest : BaseServerRequest
    {
        public PPQJobAttributes JobAttrs { get; }

        /// <summary>
        /// The base constructor stores the StartPPQOperationAttrSet first, since the Printer and
        /// Recipient setters write into OperationAttributes.
        /// </summary>
        public StartPPQRequest(Uri uri, string printer, string recipient, PPQJobAttributes jobAttrs = null, string charset = null, string naturalLang = null)
            : base(Operation.VpsxStartPPQ, new StartPPQOperationAttrSet(uri, charset, naturalLang))
        {
            Printer = printer;
            Recipient = recipient;
            // A null argument becomes an empty PPQJobAttributes, so JobAttrs is never null and an
            // unused group is left out when encoding.
            JobAttrs = jobAttrs ?? new PPQJobAttributes();
        }

        /// <summary>
        /// Returns the existing JobAttrs for a JobAttrs delimiter so values read for that group
        /// fill the caller's object; other tags go to the base class.
        /// </summary>
        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                return JobAttrs;
            }
            else
            {
                return base.CreateGroup(tag);
            }
        }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var response = base.GetGroupsToEncode();

            // The job group follows the base groups only when at least one of its attributes has a
            // value.
            if (JobAttrs.HasAttributes)
            {
                response.Add(JobAttrs);
            }

            return response;
        }

        public string Printer
        {
            get
            {
                return OperationAttributes.GetText("printer");
            }
            set
            {
                OperationAttributes.SetValue("printer", value);
            }
        }

        public string Recipient
        {
            get
            {
                return OperationAttributes.GetText("recipient");
            }
            set
            {
                OperationAttributes.SetValue("recipient", value);
            }
        }

        /// <summary>
        /// Not set by the constructor; stays empty unless assigned, and its prototype uses the
        /// NameNoLang tag rather than the text tag used by printer and recipient.
        /// </summary>
        public string PpqName
        {
            get
            {
                return OperationAttributes.GetText("ppq-name");
            }
            set
            {
                OperationAttributes.SetValue("ppq-name", value);
            }
        }

        /// <summary>
        /// Exposes the integer job-id list as strings.
        /// </summary>
        public IReadOnlyList<string> JobId
        {
            get
            {
                // Each stored id is formatted with the invariant culture, so the digits don't
                // depend on the current culture; for stored values 12 and 345 the result is "12",
                // "345". If GetIntList returns null, the null-conditional operator yields null
                // rather than an empty list.
                return OperationAttributes.GetIntList("job-id")?.Select(id => id.ToString(CultureInfo.InvariantCulture)).ToList();
            }
            set
            {
                OperationAttributes.SetValue("job-id", value);
            }
        }
    }

    /// <summary>
    /// Operation attributes for the start-PPQ request: the server set built from uri, charset and
    /// language, plus printer, recipient, PPQ name and a job-id integer list.
    /// </summary>
    internal sealed class StartPPQOperationAttrSet : ServerOperationAttributeSet
    {
        public StartPPQOperationAttrSet(Uri uri, string charset = null, string naturalLang = null)
            : base(uri, charset, naturalLang)
        {
            RegisterPrototypes(new IAttribute[]
            {
                TextAttribute.Prototype("printer", ValueTag.TextNoLang),
                TextAttribute.Prototype("recipient", ValueTag.TextNoLang),
                TextAttribute.Prototype("ppq-name", ValueTag.NameNoLang),
                IntegerListAttribute.Prototype("job-id", ValueTag.Integer),
            });
        }
    }

    /// <summary>
    /// Response to the start-PPQ request, whose only extra group is PPQResponse.
    /// </summary>
    public class StartPPQResponse : Response
    {
        public PPQResponse PPQResponse { get; } = new PPQResponse();

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var response = base.GetGroupsToEncode();

            // Added on every encode, even when the group has no values.
            response.Add(PPQResponse);

            return response;
        }

        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            // A PrinterAttrs delimiter maps to the existing PPQResponse so the decoded printer and
            // PPQ names are readable from this object.
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return PPQResponse;
            }
            else
            {
                return base.CreateGroup(tag);
            }
        }
    }
}
