/*
 * Defines a second typed job attribute set. It holds printer, host, server, driver, port, queue,
 * location and comment text, job id and page, byte and copy counts, two timestamps, and color and
 * duplex flags for both the job and the printer. Unlike the Gtwy1 set it has no name constants.
 * Every attribute name is a string literal written once in the prototype array and again in its
 * property, so the two copies must match character for character. The constructor registers the
 * shared static array, and each property then reads or writes its value through the inherited
 * JobAttributeSet accessors. Deriving from JobAttributeSet lets it be the type argument of
 * AuditRecord.
 */
using System;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;

namespace TALMEVIO.IPP.AuditX
{
    
    public class Win1JobAttributes : JobAttributeSet
    {
        /// <summary>
        /// Owner, printer, filename, pages, bytes, copies, papersize, ipaddr, ctime, color and
        /// duplex have the same names and kinds as in GtwyAuditAttributeNames, so the two record
        /// types encode those fields alike.
        /// </summary>
        private static IAttribute[] _prototypes = new IAttribute[] {
            TextAttribute.Prototype("printer"),
            TextAttribute.Prototype("hostname"),
            TextAttribute.Prototype("server"),
            TextAttribute.Prototype("filename"),
            TextAttribute.Prototype("owner"),
            TextAttribute.Prototype("driver"),
            TextAttribute.Prototype("port"),
            TextAttribute.Prototype("ipaddr"),
            TextAttribute.Prototype("lpr_queue"),
            TextAttribute.Prototype("location"),
            TextAttribute.Prototype("comment"),
            TextAttribute.Prototype("papersize"),
            IntegerAttribute.Prototype("jobid"),
            IntegerAttribute.Prototype("pages"),
            IntegerAttribute.Prototype("prtpages"),
            IntegerAttribute.Prototype("bytes"),
            IntegerAttribute.Prototype("copies"),
            DateTimeAttribute.Prototype("ctime"),
            DateTimeAttribute.Prototype("ptime"),
            BooleanAttribute.Prototype("prt_color"),
            BooleanAttribute.Prototype("prt_duplex"),
            BooleanAttribute.Prototype("color"),
            BooleanAttribute.Prototype("duplex"),
            TextAttribute.Prototype("vpsx_server"),
            TextAttribute.Prototype("vpsx_printer")
            
        };

        /// <summary>
        /// Sets up the attribute object.
        /// </summary>
        public Win1JobAttributes()
        {
            // This has to run before any property is used, since every getter and setter below
            // works on the names registered here.
            RegisterPrototypes(_prototypes);
        }
        //-----------------------------
        // IPP Attributes
        //-----------------------------

        /// <summary>
        /// The name of the printer.
        /// </summary>
        public string Printer 
        { 
            get { return GetText("printer"); } 
            set { SetValue("printer", value); }
        }
        public string Hostname 
        { 
            get { return GetText("hostname"); } 
            set { SetValue("hostname", value); }
        }
        public string Server 
        { 
            get { return GetText("server"); } 
            set { SetValue("server", value); }
        }
        public string Filename 
        { 
            get { return GetText("filename"); } 
            set { SetValue("filename", value); }
        }
        public string Owner 
        { 
            get { return GetText("owner"); } 
            set { SetValue("owner", value); }
        }
        public string Driver 
        { 
            get { return GetText("driver"); } 
            set { SetValue("driver", value); }
        }
        public string Port 
        { 
            get { return GetText("port"); } 
            set { SetValue("port", value); }
        }
        public string IpAddress 
        { 
            get { return GetText("ipaddr"); } 
            set { SetValue("ipaddr", value); }
        }
        public string LprQueue 
        { 
            get { return GetText("lpr_queue"); } 
            set { SetValue("lpr_queue", value); }
        }
        public string Location 
        { 
            get { return GetText("location"); } 
            set { SetValue("location", value); }
        }
        public string Comment 
        { 
            get { return GetText("comment"); } 
            set { SetValue("comment", value); }
        }
        public string PaperSize 
        { 
            get { return GetText("papersize"); }
            set { SetValue("papersize", value); }
        }
        /// <summary>
        /// Integer getters pass 0 as the fallback, so an absent job id or count reads as 0.
        /// </summary>
        public int JobId 
        { 
            get { return GetInt("jobid", 0); } 
            set { SetValue("jobid", value); }
        }
        public int Pages 
        { 
            get { return GetInt("pages", 0); } 
            set { SetValue("pages", value); }
        }
        /// <summary>
        /// PrintedPages reads "prtpages", a count kept apart from Pages. Nothing relates the two.
        /// </summary>
        public int PrintedPages 
        { 
            get { return GetInt("prtpages", 0); } 
            set { SetValue("prtpages", value); }
        }
        public int Bytes 
        { 
            get { return GetInt("bytes", 0); } 
            set { SetValue("bytes", value); }
        }
        public int Copies 
        { 
            get { return GetInt("copies", 0); } 
            set { SetValue("copies", value); }
        }
        public DateTimeOffset CreatedTime 
        { 
            get { return GetDateTime("ctime"); } 
            set { SetValue("ctime", value); }
        }
        /// <summary>
        /// PrintedTime is stored under "ptime". This set has no start or completion time, unlike
        /// the Gtwy1 set.
        /// </summary>
        public DateTimeOffset PrintedTime 
        { 
            get { return GetDateTime("ptime"); } 
            set { SetValue("ptime", value); }
        }
        /// <summary>
        /// The prt_ flags and the plain color and duplex flags are four distinct attributes, each
        /// reading false when absent. Setting PrinterColor does not change Color, or the other way
        /// round.
        /// </summary>
        public bool PrinterColor 
        { 
            get { return GetBool("prt_color", false); } 
            set { SetValue("prt_color", value); }
        }
        public bool PrinterDuplex 
        { 
            get { return GetBool("prt_duplex", false); } 
            set { SetValue("prt_duplex", value); }
        }
        public bool Color 
        { 
            get { return GetBool("color", false); } 
            set { SetValue("color", value); }
        }
        public bool Duplex 
        { 
            get { return GetBool("duplex", false); } 
            set { SetValue("duplex", value); }
        }
        public string VpsxServer 
        { 
            get { return GetText("vpsx_server"); } 
            set { SetValue("vpsx_server", value); }
        }
        public string VpsxPrinter 
        { 
            get { return GetText("vpsx_printer"); } 
            set { SetValue("vpsx_printer", value); }
        }
    }
}
