/*
 * Defines the wire names and a typed attribute set for one kind of job audit record: owner,
 * printer, file name, page, byte and impression counts, color and duplex flags, and three
 * timestamps. The name constants are used both by the prototype array and by every property, so
 * one string drives both registration and lookup. Each instance registers the same static
 * prototype array in its constructor. After that, each property reads or writes its value under
 * its name through the inherited JobAttributeSet accessors. Because the class derives from
 * JobAttributeSet, it can be the type argument of AuditRecord, which encodes it as that record's
 * only group.
 */
using System;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.AuditX
{
    /// <summary>
    /// These are the attribute names as they are encoded. Several differ from the property that
    /// uses them: CompletedTime is stored under "time", IpAddress under "ipaddr" and
    /// ColorImpressions under "colorimp". Trace a value by its constant, not by its property name.
    /// </summary>
    public static class GtwyAuditAttributeNames
    {
        public const string Owner = "owner";
        public const string Printer = "printer";     
        public const string Filename = "filename";   
        public const string Pages = "pages";        
        public const string Bytes = "bytes";        
        public const string Color = "color";         
        public const string Duplex = "duplex";       
        public const string PaperSize = "papersize";   
        public const string Copies = "copies";       
        public const string GlobalId = "globalid";    
        public const string JobName = "jobname";      
        public const string JobSize = "jobsize";      
        public const string JobPageCount = "jobpagecount"; 
        /// <summary>
        /// The three timestamps use short names: ctime for creation, stime for start and plain time
        /// for completion.
        /// </summary>
        public const string CreatedTime = "ctime";     
        public const string StartedTime = "stime";     
        public const string CompletedTime = "time";    
        public const string IpAddress = "ipaddr";      
        public const string Operation = "operation";   
        public const string ColorImpressions = "colorimp"; 
        public const string MonoImpressions = "monoimp"; 
        public const string DuplexPages = "duplexpages"; 
        public const string SimplexPages = "simplexpages";
    }
    public class Gtwy1JobAttributes : JobAttributeSet
    {
        /// <summary>
        /// Declares the kind of each attribute: text for names and identifiers, integer for counts
        /// and sizes, boolean for the color and duplex flags, and date-time for the three
        /// timestamps. Each property below uses the getter and value type that match its kind here.
        /// Changing a kind therefore means changing the property's type and getter with it.
        /// </summary>
        private static IAttribute[] _prototypes = new IAttribute[] {
            TextAttribute.Prototype(GtwyAuditAttributeNames.Owner),
            TextAttribute.Prototype(GtwyAuditAttributeNames.Printer),
            TextAttribute.Prototype(GtwyAuditAttributeNames.Filename),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.Pages),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.Bytes),
            BooleanAttribute.Prototype(GtwyAuditAttributeNames.Color),
            BooleanAttribute.Prototype(GtwyAuditAttributeNames.Duplex),
            TextAttribute.Prototype(GtwyAuditAttributeNames.PaperSize),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.Copies),
            TextAttribute.Prototype(GtwyAuditAttributeNames.GlobalId),
            TextAttribute.Prototype(GtwyAuditAttributeNames.JobName),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.JobSize),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.JobPageCount),
            DateTimeAttribute.Prototype(GtwyAuditAttributeNames.CreatedTime),
            DateTimeAttribute.Prototype(GtwyAuditAttributeNames.StartedTime),
            DateTimeAttribute.Prototype(GtwyAuditAttributeNames.CompletedTime),
            TextAttribute.Prototype(GtwyAuditAttributeNames.IpAddress),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.Operation),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.ColorImpressions),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.MonoImpressions),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.DuplexPages),
            IntegerAttribute.Prototype(GtwyAuditAttributeNames.SimplexPages),
                        
        };

        /// <summary>
        /// Sets up the attribute object.
        /// </summary>
        public Gtwy1JobAttributes()
        {
            // Registration has to happen before any property is read or set, because every
            // accessor works on the names registered here. That is why it sits in the only
            // constructor.
            RegisterPrototypes(_prototypes);
        }

        //-----------------------------
        // IPP Attributes
        //-----------------------------

        public string Owner 
        { 
            get { return GetText(GtwyAuditAttributeNames.Owner); } 
            set { SetValue(GtwyAuditAttributeNames.Owner, value); } 
        }
        public string Printer 
        { 
            get { return GetText(GtwyAuditAttributeNames.Printer); } 
            set { SetValue(GtwyAuditAttributeNames.Printer, value); } 
        }
        public string Filename 
        { 
            get { return GetText(GtwyAuditAttributeNames.Filename); } 
            set { SetValue(GtwyAuditAttributeNames.Filename, value); } 
        }
        /// <summary>
        /// Integer getters pass 0 as the fallback argument, so a count that was never set reads as
        /// 0, the same as a real zero.
        /// </summary>
        public int Pages 
        { 
            get { return GetInt(GtwyAuditAttributeNames.Pages, 0); } 
            set { SetValue(GtwyAuditAttributeNames.Pages, value); } 
        }
        public int Bytes 
        { 
            get { return GetInt(GtwyAuditAttributeNames.Bytes, 0); } 
            set { SetValue(GtwyAuditAttributeNames.Bytes, value); } 
        }
        /// <summary>
        /// Boolean getters fall back to false in the same way, so a job whose color flag was never
        /// set reads as not color.
        /// </summary>
        public bool Color 
        { 
            get { return GetBool(GtwyAuditAttributeNames.Color, false); } 
            set { SetValue(GtwyAuditAttributeNames.Color, value); } 
        }
        public bool Duplex 
        { 
            get { return GetBool(GtwyAuditAttributeNames.Duplex, false); } 
            set { SetValue(GtwyAuditAttributeNames.Duplex, value); } 
        }
        public string PaperSize 
        { 
            get { return GetText(GtwyAuditAttributeNames.PaperSize); } 
            set { SetValue(GtwyAuditAttributeNames.PaperSize, value); } 
        }
        public int Copies 
        { 
            get { return GetInt(GtwyAuditAttributeNames.Copies, 0); } 
            set { SetValue(GtwyAuditAttributeNames.Copies, value); } 
        }
        public string GlobalId 
        { 
            get { return GetText(GtwyAuditAttributeNames.GlobalId); } 
            set { SetValue(GtwyAuditAttributeNames.GlobalId, value); } 
        }
        public string JobName 
        { 
            get { return GetText(GtwyAuditAttributeNames.JobName); } 
            set { SetValue(GtwyAuditAttributeNames.JobName, value); } 
        }
        public int JobSize 
        { 
            get { return GetInt(GtwyAuditAttributeNames.JobSize, 0); } 
            set { SetValue(GtwyAuditAttributeNames.JobSize, value); } 
        }
        public int JobPageCount 
        { 
            get { return GetInt(GtwyAuditAttributeNames.JobPageCount, 0); } 
            set { SetValue(GtwyAuditAttributeNames.JobPageCount, value); } 
        }
        /// <summary>
        /// Date-time getters take no fallback argument, unlike the integer and boolean getters.
        /// </summary>
        public DateTimeOffset CreatedTime 
        { 
            get { return GetDateTime(GtwyAuditAttributeNames.CreatedTime); } 
            set { SetValue(GtwyAuditAttributeNames.CreatedTime, value); } 
        }
        public DateTimeOffset StartedTime 
        { 
            get { return GetDateTime(GtwyAuditAttributeNames.StartedTime); } 
            set { SetValue(GtwyAuditAttributeNames.StartedTime, value); } 
        }
        public DateTimeOffset CompletedTime 
        { 
            get { return GetDateTime(GtwyAuditAttributeNames.CompletedTime); } 
            set { SetValue(GtwyAuditAttributeNames.CompletedTime, value); } 
        }
        public string IpAddress 
        { 
            get { return GetText(GtwyAuditAttributeNames.IpAddress); } 
            set { SetValue(GtwyAuditAttributeNames.IpAddress, value); } 
        }
        /// <summary>
        /// A plain integer read with GetInt under the "operation" name. It is stored in this
        /// attribute set like any other count, not as an enumerated value.
        /// </summary>
        public int Operation 
        { 
            get { return GetInt(GtwyAuditAttributeNames.Operation, 0); } 
            set { SetValue(GtwyAuditAttributeNames.Operation, value); } 
        }
        /// <summary>
        /// Color and mono impressions, like duplex and simplex pages further down, are independent
        /// counts. Nothing here checks that they add up to Pages or JobPageCount.
        /// </summary>
        public int ColorImpressions 
        { 
            get { return GetInt(GtwyAuditAttributeNames.ColorImpressions, 0); } 
            set { SetValue(GtwyAuditAttributeNames.ColorImpressions, value); } 
        }
        public int MonoImpressions 
        { 
            get { return GetInt(GtwyAuditAttributeNames.MonoImpressions, 0); } 
            set { SetValue(GtwyAuditAttributeNames.MonoImpressions, value); } 
        }
        public int DuplexPages 
        { 
            get { return GetInt(GtwyAuditAttributeNames.DuplexPages, 0); } 
            set { SetValue(GtwyAuditAttributeNames.DuplexPages, value); } 
        }
        public int SimplexPages 
        { 
            get { return GetInt(GtwyAuditAttributeNames.SimplexPages, 0); } 
            set { SetValue(GtwyAuditAttributeNames.SimplexPages, value); } 
        }
    }
}
