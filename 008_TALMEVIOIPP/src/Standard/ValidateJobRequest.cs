/*
 * Represents a validate-job request. It carries the same operation attributes as a print-job
 * request, built from PrintJobOperationsAttrSet, plus a job-template group, but no document
 * content. GetGroupsToEncode appends the job-template group only when it holds attributes.
 * CreateGroup returns that same group for the job-attributes delimiter, so decoded job attributes
 * land in JobTemplate. The typed properties read and write operation attributes by the names that
 * set registers.
 */
namespace TALMEVIO.IPP.Standard
{
    using Attributes;
    using System;
    using System.Collections.Generic;

    public class ValidateJobRequest : BasePrinterRequest
    {
        public ValidateJobRequest(Uri uri, string charset = null, string naturalLang = null)
            : base(Operation.ValidateJob, new PrintJobOperationsAttrSet(uri, charset, naturalLang))
        {
            // The group starts empty, so nothing beyond the base groups is encoded until a
            // job-template attribute is set.
            JobTemplate = new JobTemplateAttributes();
        }

        public JobTemplateAttributes JobTemplate { get; private set; }

        public override List<IAttributeSet> GetGroupsToEncode()
        {
            List<IAttributeSet> groups = base.GetGroupsToEncode();

            // An empty group is skipped rather than encoded as an empty section.
            if (JobTemplate.HasAttributes)
            {
                groups.Add(JobTemplate);
            }

            return groups;
        }

        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.JobAttrs)
            {
                // Returning the existing instance lets callers read decoded job attributes through
                // the JobTemplate property.
                return JobTemplate;
            }

            return base.CreateGroup(tag);
        }

        public string JobName
        {
            get => OperationAttributes.GetText("job-name");
            set => OperationAttributes.SetValue("job-name", value);
        }

        public bool IppAttributeFidelity
        {
            // false is passed to GetBool as the default value for this flag.
            get => OperationAttributes.GetBool("ipp-attribute-fidelity", false);
            set => OperationAttributes.SetValue("ipp-attribute-fidelity", value);
        }

        public string DocumentName
        {
            get => OperationAttributes.GetText("document-name");
            set => OperationAttributes.SetValue("document-name", value);
        }

        public string Compression
        {
            get => OperationAttributes.GetText("compression");
            set => OperationAttributes.SetValue("compression", value);
        }

        public string DocumentFormat
        {
            get => OperationAttributes.GetText("document-format");
            set => OperationAttributes.SetValue("document-format", value);
        }

        public string DocumentNaturalLang
        {
            get => OperationAttributes.GetText("document-natural-language");
            set => OperationAttributes.SetValue("document-natural-language", value);
        }

        public int JobKOctets
        {
            // 0 is passed as the GetInt default for each of the three integer attributes.
            get => OperationAttributes.GetInt("job-k-octets", 0);
            set => OperationAttributes.SetValue("job-k-octets", value);
        }

        public int JobImpressions
        {
            get => OperationAttributes.GetInt("job-impressions", 0);
            set => OperationAttributes.SetValue("job-impressions", value);
        }

        public int JobMediaSheets
        {
            get => OperationAttributes.GetInt("job-media-sheets", 0);
            set => OperationAttributes.SetValue("job-media-sheets", value);
        }
    }
}
