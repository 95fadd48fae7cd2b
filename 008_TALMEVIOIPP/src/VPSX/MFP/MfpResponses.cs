/*
 * Builds the request and response messages for the VPSX audit-copy, audit-DBA and set-MFP-data
 * operations on top of the shared IPP request, response and attribute-set classes. Each request's
 * constructor creates its operation attribute set, then writes printer, owner and event type into
 * it through properties that read and set attributes by name. An optional job-attribute group is
 * kept beside the operation attributes. CreateGroup hands back that same group when a JobAttrs
 * delimiter is met, and GetGroupsToEncode appends it only when it holds values. The responses
 * expose a single printer-attribute group that is both filled on read and always written on
 * encode.
 */
using System;
using System.Collections.Generic;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.VPSX.MFP
{
    /// <summary>
    /// Request for the VpsxAuditCopy operation: printer, owner and event type travel as operation
    /// attributes, and per-job audit figures go in a separate job-attribute group.
    /// </summary>
    public class AuditCopyRequest : BaseServerRequest
    {
        /// <summary>
        /// Never null after construction, so CreateGroup and GetGroupsToEncode can use it without
        /// checks.
        /// </summary>
        public AuditJobAttributes AuditJobAttrs { get; }

        /// <summary>
        /// The base constructor runs first and stores the AuditCopyRequestOperationAttrSet, which
        /// must already exist because the property setters below write straight into
        /// OperationAttributes.
        /// </summary>
        public AuditCopyRequest(Uri uri, string printer,
            string owner, int eventtype, AuditJobAttributes jobAttrs = null, string charset = null, string naturalLang = null)
            : base(Operation.VpsxAuditCopy, new AuditCopyRequestOperationAttrSet(uri, charset, naturalLang))
        {
            // These setters work only because the operation set registered prototypes named
            // "printer", "owner" and "eventtype"; the names here and there must stay identical.
            Printer = printer;
            Owner = owner;
            EventType = eventtype;
            // A null argument becomes an empty set, which GetGroupsToEncode then leaves out of the
            // message.
            AuditJobAttrs = jobAttrs ?? new AuditJobAttributes();
        }

        /// <summary>
        /// Returns the existing AuditJobAttrs instance rather than a new set, so values read for a
        /// JobAttrs group land in the object the caller already holds; any other tag is left to the
        /// base class.
        /// </summary>
        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                return AuditJobAttrs;
            }
            else
            {
                return base.CreateGroup(tag);
            }
        }

        /// <summary>
        /// Takes the groups the base class encodes and appends the job group after them.
        /// </summary>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var response = base.GetGroupsToEncode();

            // An empty job group is skipped, so a request built without job attributes carries
            // only its operation attributes.
            if (AuditJobAttrs.HasAttributes)
            {
                response.Add(AuditJobAttrs);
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

        public string Owner
        {
            get
            {
                return OperationAttributes.GetText("owner");
            }
            set
            {
                OperationAttributes.SetValue("owner", value);
            }
        }

        /// <summary>
        /// Stored as an integer attribute, unlike printer and owner, which are text.
        /// </summary>
        public int EventType
        {
            get
            {
                return OperationAttributes.GetInt("eventtype");
            }
            set
            {
                OperationAttributes.SetValue("eventtype", value);
            }
        }
    }

    /// <summary>
    /// Operation attributes for the audit-copy request: the server set built from uri, charset and
    /// language, plus text printer and owner and an integer event type.
    /// </summary>
    internal sealed class AuditCopyRequestOperationAttrSet : ServerOperationAttributeSet
    {
        public AuditCopyRequestOperationAttrSet(Uri uri, string charset = null, string naturalLang = null)
            : base(uri, charset, naturalLang)
        {
            RegisterPrototypes(new IAttribute[]
            {
                TextAttribute.Prototype("printer", ValueTag.TextNoLang),
                TextAttribute.Prototype("owner", ValueTag.TextNoLang),
                IntegerAttribute.Prototype("eventtype", ValueTag.Integer),
            });
        }
    }

    /// <summary>
    /// Response to the audit-copy request, whose only extra content is the AuditResponse
    /// printer-attribute group.
    /// </summary>
    public class AuditCopyResponse : Response
    {
        /// <summary>
        /// Created once per response and never replaced, so the group filled during reading is the
        /// one later encoded.
        /// </summary>
        public AuditResponse AuditResponse { get; } = new AuditResponse();

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var response = base.GetGroupsToEncode();

            // Added even when it holds no values, unlike the optional job group on the requests.
            response.Add(AuditResponse);

            return response;
        }

        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            // A PrinterAttrs delimiter maps to AuditResponse; other tags go to the base class.
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return AuditResponse;
            }
            else
            {
                return base.CreateGroup(tag);
            }
        }
    }

    /// <summary>
    /// Same layout as AuditCopyRequest, but sent as Operation.VpsxAuditDba with its own operation
    /// attribute set; a change to one of the two classes usually needs the same change in the
    /// other.
    /// </summary>
    public class AuditDBARequest : BaseServerRequest
    {
        public AuditJobAttributes AuditJobAttrs { get; }

        public AuditDBARequest(Uri uri, string printer,
            string owner, int eventtype, AuditJobAttributes jobAttrs = null, string charset = null, string naturalLang = null)
            : base(Operation.VpsxAuditDba, new AuditDBARequestOperationAttrSet(uri, charset, naturalLang))
        {
            Printer = printer;
            Owner = owner;
            EventType = eventtype;
            // A null argument becomes an empty set, so this group is omitted when encoding unless
            // values are set on it.
            AuditJobAttrs = jobAttrs ?? new AuditJobAttributes();
        }

        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                return AuditJobAttrs;
            }
            else
            {
                return base.CreateGroup(tag);
            }
        }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var response = base.GetGroupsToEncode();

            if (AuditJobAttrs.HasAttributes)
            {
                response.Add(AuditJobAttrs);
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

        public string Owner
        {
            get
            {
                return OperationAttributes.GetText("owner");
            }
            set
            {
                OperationAttributes.SetValue("owner", value);
            }
        }

        public int EventType
        {
            get
            {
                return OperationAttributes.GetInt("eventtype");
            }
            set
            {
                OperationAttributes.SetValue("eventtype", value);
            }
        }
    }

    /// <summary>
    /// Registers the same three prototypes as AuditCopyRequestOperationAttrSet; the DBA request's
    /// properties depend on these names.
    /// </summary>
    internal sealed class AuditDBARequestOperationAttrSet : ServerOperationAttributeSet
    {
        public AuditDBARequestOperationAttrSet(Uri uri, string charset = null, string naturalLang = null)
            : base(uri, charset, naturalLang)
        {
            RegisterPrototypes(new IAttribute[]
            {
                TextAttribute.Prototype("printer", ValueTag.TextNoLang),
                TextAttribute.Prototype("owner", ValueTag.TextNoLang),
                IntegerAttribute.Prototype("eventtype", ValueTag.Integer),
            });
        }
    }
    
    /// <summary>
    /// Response to the audit-DBA request, shaped like AuditCopyResponse: one AuditResponse group,
    /// filled for PrinterAttrs and always encoded.
    /// </summary>
    public class AuditDBAResponse : Response
    {
        public AuditResponse AuditResponse { get; } = new AuditResponse();

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var response = base.GetGroupsToEncode();

            response.Add(AuditResponse);

            return response;
        }

        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.PrinterAttrs)
            {
                return AuditResponse;
            }
            else
            {
                return base.CreateGroup(tag);
            }
        }
    }
    
    /// <summary>
    /// Job-attribute group carrying the audit details of one event, shared by both audit requests.
    /// </summary>
    public class AuditJobAttributes : JobAttributeSet
    {
        public AuditJobAttributes()
        {
            // Every value, including counts such as copies and page totals, is registered as text,
            // so callers pass numbers already formatted as strings.
            RegisterPrototypes(new IAttribute[] 
            {
                TextAttribute.Prototype("eventtime", ValueTag.TextNoLang),
                TextAttribute.Prototype("eventinfo", ValueTag.TextNoLang),
                TextAttribute.Prototype("colorimp", ValueTag.TextNoLang),
                TextAttribute.Prototype("monoimp", ValueTag.TextNoLang),
                TextAttribute.Prototype("duplexpages", ValueTag.TextNoLang),
                TextAttribute.Prototype("simplexpages", ValueTag.TextNoLang),
                TextAttribute.Prototype("copies", ValueTag.TextNoLang),
                TextAttribute.Prototype("duplex", ValueTag.TextNoLang),
                TextAttribute.Prototype("color", ValueTag.TextNoLang),
                TextAttribute.Prototype("pagesize", ValueTag.TextNoLang),
            });
        }

        /// <summary>
        /// VPSX.EventTime
        /// </summary>
        public string EventTime
        {
            get
            {
                return GetText("eventtime");
            }
            set
            {
                SetValue("eventtime", value);
            }
        }

        /// <summary>
        /// VPSX.EventInfo
        /// </summary>
        public string EventInfo
        {
            get
            {
                return GetText("eventinfo");
            }
            set
            {
                SetValue("eventinfo", value);
            }
        }
        /// <summary>
        /// VPSX.ColorImp
        /// </summary>
        public string ColorImp
        {
            get
            {
                return GetText("colorimp");
            }
            set
            {
                SetValue("colorimp", value);
            }
        }

        /// <summary>
        /// VPSX.MonoImp
        /// </summary>
        public string MonoImp
        {
            get
            {
                return GetText("monoimp");
            }
            set
            {
                SetValue("monoimp", value);
            }
        }

        /// <summary>
        /// VPSX.DuplexPages
        /// </summary>
        public string DuplexPages
        {
            get
            {
                return GetText("duplexpages");
            }
            set
            {
                SetValue("duplexpages", value);
            }
        }

        /// <summary>
        /// VPSX.SimplexPages
        /// </summary>
        public string SimplexPages
        {
            get
            {
                return GetText("simplexpages");
            }
            set
            {
                SetValue("simplexpages", value);
            }
        }

        /// <summary>
        /// VPSX.Copies
        /// </summary>
        public string Copies
        {
            get
            {
                return GetText("copies");
            }
            set
            {
                SetValue("copies", value);
            }
        }

        /// <summary>
        /// VPSX.Duplex
        /// </summary>
        public string Duplex
        {
            get
            {
                return GetText("duplex");
            }
            set
            {
                SetValue("duplex", value);
            }
        }

        /// <summary>
        /// VPSX.Color
        /// </summary>
        public string Color
        {
            get
            {
                return GetText("color");
            }
            set
            {
                SetValue("color", value);
            }
        }

        /// <summary>
        /// VPSX.PageSize
        /// </summary>
        public string PageSize
        {
            get
            {
                return GetText("pagesize");
            }
            set
            {
                SetValue("pagesize", value);
            }
        }
    }

    /// <summary>
    /// Printer-attribute group returned by both audit responses, holding only the printer name.
    /// </summary>
    public class AuditResponse : PrinterAttributeSet
    {
        /// <summary>
        /// One static array serves every instance, each of which registers it in its constructor.
        /// </summary>
        private static IAttribute[] _prototypes = new IAttribute[]
        {
            TextAttribute.Prototype("prtr-name", ValueTag.TextNoLang),
        };

        public AuditResponse()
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
	}

    /// <summary>
    /// MFP Data is the set of attributes that are meaninful surronding the General status
    /// of data that the MFP is controlling.
    /// </summary>
    public class MFPDataAttributes : JobAttributeSet
    {
        /// <summary>
        /// Job-attribute group describing MFP state: workflows, server and scan-server with their
        /// states, network and agent, all as text.
        /// </summary>
        public MFPDataAttributes()
        {
            RegisterPrototypes(new IAttribute[]{
                TextAttribute.Prototype("workflows", ValueTag.TextNoLang),
                TextAttribute.Prototype("server", ValueTag.TextNoLang),
                TextAttribute.Prototype("state", ValueTag.TextNoLang),
                TextAttribute.Prototype("scanserver", ValueTag.TextNoLang),
                TextAttribute.Prototype("scanstate", ValueTag.TextNoLang),
                TextAttribute.Prototype("network", ValueTag.TextNoLang),
                TextAttribute.Prototype("agent", ValueTag.TextNoLang),
            });
        }

        public string Workflows
        {
            get
            {
                return GetText("workflows");
            }
            set
            {
                SetValue("workflows", value);
            }
        }

        public string Server
        {
            get
            {
                return GetText("server");
            }
            set
            {
                SetValue("server", value);
            }
        }

        public string State
        {
            get
            {
                return GetText("state");
            }
            set
            {
                SetValue("state", value);
            }
        }

        public string ScanServer
        {
            get
            {
                return GetText("scanserver");
            }
            set
            {
                SetValue("scanserver", value);
            }
        }

        public string ScanState
        {
            get
            {
                return GetText("scanstate");
            }
            set
            {
                SetValue("scanstate", value);
            }
        }

        public string Network
        {
            get
            {
                return GetText("network");
            }
            set
            {
                SetValue("network", value);
            }
        }

        public string Agent
        {
            get
            {
                return GetText("agent");
            }
            set
            {
                SetValue("agent", value);
            }
        }
    }

	/// <summary>
	/// Request for Operation.VpsxSetMfpData; it relies on BasePrinterRequest for its operation
	/// attributes and adds only the MFP data group.
	/// </summary>
	public class SetPrinterMFPDataRequest : BasePrinterRequest
	{
		public MFPDataAttributes MFPDataAttrs { get; }

		public SetPrinterMFPDataRequest(Uri uri,
			MFPDataAttributes mfpDataAttrs = null,
			string charset = null, string naturalLang = null)
			: base(uri, Operation.VpsxSetMfpData, charset, naturalLang)
		{
			// A null argument becomes an empty group, which is not encoded until a value is set.
			MFPDataAttrs = mfpDataAttrs ?? new MFPDataAttributes();
		}

		/// <summary>
		/// A JobAttrs delimiter maps to the MFP data group, so the JobAttributeSet subclass takes
		/// the place of a plain job group.
		/// </summary>
		public override IAttributeSet CreateGroup(DelimiterTag tag)
		{
			if (tag == DelimiterTag.JobAttrs)
			{
				return MFPDataAttrs;
			}
			else
			{
				return base.CreateGroup(tag);
			}
		}

		public override List<IAttributeSet> GetGroupsToEncode()
		{
			var response = base.GetGroupsToEncode();

			// Appended after the base groups only when at least one MFP value is present.
			if (MFPDataAttrs.HasAttributes)
			{
				response.Add(MFPDataAttrs);
			}

			return response;
		}
	}

}
