using System;
using TALMEVIO.LPR.Commands.Job.ControlLines;
using System.IO;
using System.Security.Principal;

namespace TALMEVIO.LPR
{
    /// <summary>
    /// Describes one print job: where its data comes from (a spool file path or a stream), which
    /// queue it was addressed to, and the control-file settings used to build its job description.
    /// </summary>
    public class LPRJob
    {
        /// <summary>
        /// The job number starts at 1, so the first data file name is built with the digits 001.
        /// </summary>
        private int _jobNumber = 1;

        /// <summary>
        /// Represents the so-called 'Cf' file sent via the LPR command 0x02, which is the so-called control file
        /// containing a list of commands to be executed by the server.  Note that the list of commands only applies
        /// to the specific print job and shouldn't be confused with LPR commands 0x01-0xff, which are typically beyond
        /// the jurisdiction of servers integrated here.
        /// </summary>
        public virtual TALMEVIO.LPR.Commands.Job.ControlFile GetControlFile()
        {
            // Control lines are added in a fixed order. Host and user always come first, and
            // optional lines are skipped when their value is null, empty or unset.
            var clf = new TALMEVIO.LPR.Commands.Job.ControlFile();

            clf.Lines.Add(new HostName(Host));
            clf.Lines.Add(new UserID(User));

            if (!string.IsNullOrEmpty(JobName))
            {
                clf.Lines.Add(new JobName(JobName));
            }

            if (!string.IsNullOrEmpty(Title))
            {
                clf.Lines.Add(new Title(Title));
            }

            if (!string.IsNullOrEmpty(BannerClass))
            {
                clf.Lines.Add(new BannerPageClass(BannerClass));
            }

            if (Indent.HasValue)
            {
                clf.Lines.Add(new IndentPrinting(Indent.Value));
            }

            if (!string.IsNullOrEmpty(MailWhenPrintedUser))
            {
                clf.Lines.Add(new MailWhenPrinted(MailWhenPrintedUser));
            }

            // The symbolic link line needs both numbers. If either one is missing, the line is
            // left out entirely rather than written half-filled.
            if (SymlinkDeviceNumber.HasValue && SymlinkINodeNumber.HasValue)
            {
                clf.Lines.Add(new SymbolicLinkData(SymlinkDeviceNumber.Value, SymlinkINodeNumber.Value));
            }

            if (OutputWidth.HasValue)
            {
                clf.Lines.Add(new OutputWidth(OutputWidth.Value));
            }

            if (!string.IsNullOrEmpty(TroffRFontFile))
            {
                clf.Lines.Add(new TroffRFont(TroffRFontFile));
            }

            if (!string.IsNullOrEmpty(TroffIFontFile))
            {
                clf.Lines.Add(new TroffIFont(TroffIFontFile));
            }

            if (!string.IsNullOrEmpty(TroffBFontFile))
            {
                clf.Lines.Add(new TroffBFont(TroffBFontFile));
            }

            if (!string.IsNullOrEmpty(TroffSFontFile))
            {
                clf.Lines.Add(new TroffSFont(TroffSFontFile));
            }

            if (PrintBannerPage)
            {
                clf.Lines.Add(new PrintBannerPage());
            }

            // The print-mode line and the unlink line are both built from this one name, so they
            // always refer to the same data file.
            var df = GetDataFileName();

            // Every control file carries exactly one print-mode line, including when PrintMode
            // holds a value that the switch does not list.
            clf.Lines.Add(GetPrintModeLine(df));

            // UnlinkDataFile defaults to true, so the unlink line is written unless a caller turns
            // it off.
            if (UnlinkDataFile)
            {
                clf.Lines.Add(new UnlinkDataFile(df));
            }
            
            if (!string.IsNullOrEmpty(FileName))
            {
                clf.Lines.Add(new FileName(FileName));
            }

            return clf;
        }

        private string GetDataFileName()
        {
            // The job number is zero-padded to at least three digits and the host name is appended
            // as given. For example, job 7 on host PC1 gives "dfA007PC1". Any number of 1000 or
            // more would add a fourth digit, but the JobNumber setter keeps stored values at 999
            // or below.
            return $"dfA{this.JobNumber:D3}{this.Host}";
        }

        private ControlLine GetPrintModeLine(string dataFile_)
        {
            // Any mode not listed here falls back to the same line as the default PrintMode, so an
            // unexpected enum value still produces a valid print-mode line.
            return PrintMode switch
            {
                PrintFileMode.PlotCIF => new PlotCIF(dataFile_),
                PrintFileMode.PrintDVI => new PrintDVI(dataFile_),
                PrintFileMode.PrintFormatted => new PrintFormatted(dataFile_),
                PrintFileMode.Plot => new Plot(dataFile_),
                PrintFileMode.PrintLeavingControlCharacters => new PrintLeavingControlCharacters(dataFile_),
                PrintFileMode.PrintDitroff => new PrintDitroff(dataFile_),
                PrintFileMode.PrintPostScript => new PrintPostScript(dataFile_),
                PrintFileMode.PrintPrFormat => new PrintPrFormat(dataFile_),
                PrintFileMode.PrintFortranCarriageControl => new PrintFortranCarriageControl(dataFile_),
                PrintFileMode.PrintTroff => new PrintTroff(dataFile_),
                PrintFileMode.PrintRaster => new PrintRaster(dataFile_),
                _ => new PrintLeavingControlCharacters(dataFile_),
            };
        }

        /// <summary>
        /// Gets or sets the job number. Job numbers should be thought of as incremental 3-digit numbers between 001 and 999.
        /// When numbers beyond 999 are set, a modulo of 999 will be taken, so 831,836 will become 668. Since numbers may still be
        /// created e.g. 472 will produce a data file named 'dfA472HOSTNAME' and then 473 will produce 'dfA473HOSTNAME', etc.
        /// Thus, if you need to reference a specific data file, we recommend using job numbers within 001-999.
        /// </summary>
        public int JobNumber
        {
            get => _jobNumber;
            set
            {
                // Only values above 999 are reduced. Zero and negative values are stored as they
                // are.
                if (value > 999)
                {
                    // Taking the remainder by 999 means 999 itself is kept, but 1998 becomes 0 and
                    // 1000 becomes 1. For example, 831836 % 999 = 668.
                    _jobNumber = value % 999;
                }
                else
                {
                    _jobNumber = value;
                }
            }
        }

        /// <summary>
        /// The original (try to) receiving queue to which this job was directed.
        /// </summary>
        public string Queue { get; set; }

        /// <summary>
        /// The current absolute name/path of the spool file. In the case of managed queues, this will typically be set via
        /// queue.ReceiveNewJobSpoolFile.
        /// </summary>
        public string SpoolFile { get; set; }

        /// <summary>
        /// The data-stream associated with the spool file as named by this.SpoolFile
        /// </summary>
        public Stream SpoolStream { get; set; }

        /// <summary>
        /// Verifies whether the SpoolFile is sufficiently long enough with respect to the length provided by
        /// the LPR 0x02 transfer command.  LPR 0x02 requests that the data is transferred (i.e. by 0x03), and doesn't
        /// specify a particular job.   In setting SpoolFile from a queue, a queue might check this property to decide
        /// whether to wait until the 0x03 command is fully processed, or at least obtain the needed length for comparison.
        /// This property will always be set when LPRJob is processed by its owning server.  
        /// </summary>
        public long FileLength { get; set; }

        /// <summary>
        /// When using SpoolStream, should the stream remain open?  
        /// </summary>
        public bool KeepStreamOpen { get; }

        /// <summary>
        /// The user name of the LPR job.  Generally reported as the 'cfA###hostname' control file.  Often the same as
        /// the original printing user.  
        /// </summary>
        public string User { get; set; } = Environment.UserName; 

        /// <summary>
        /// The job name of the LPR job.  Generally reported as the 'cfA###hostname' control file.  Usually defaults to
        /// terms like 'stdout', 'stdin', so not particularly useful.  
        /// </summary>
        public string JobName { get; set; } = string.Empty;

        /// <summary>
        /// Usually the file name part of SpoolFile.
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// The machine where the LPR client transfer originated from.  The data file and control file components use this under the date name specified in the
        /// LPR protocol; e.g. df##Hostname.
        /// </summary>
        public string Host { get; set; } = Environment.MachineName;

        /// <summary>
        /// A jobspec indent value.relates to the control file command I:
        /// </summary>
        public int? Indent { get; set; } = null;

        /// <summary>
        /// A jobspec title value.relates to the control file command T:
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// A jobspec string value indicating which banner page class this job is associated with.  It was used
        /// in some form when users could specify their own banner pages.
        /// </summary>
        public string BannerClass { get; set; } = string.Empty;

        /// <summary>
        /// Jobspec output width value the related the control file command 'W:'
        /// </summary>
        public int? OutputWidth { get; set; } = null;

        /// <summary>
        /// Jobspec indicating whether a banner page should be printed if not otherwise suppressed by the queue.  Often
        /// controlled by the -h option of LPR clients.  
        /// </summary>
        public bool PrintBannerPage { get; set; } = false;

        /// <summary>
        /// Jobspec value related to control file command U
        /// </summary>
        public bool UnlinkDataFile { get; set; } = true;

        /// <summary>
        /// Jobspec related to the control file command 'M:'
        /// </summary>
        public string MailWhenPrintedUser { get; set; } = string.Empty;

        /// <summary>
        /// Specifies the 'mode' the file should be allowed to print as, e.g. plain-text, postscript, dvi, raw, etc.  Related to 
        /// various lowercase commands in LPR control files.   
        /// </summary>
        public PrintFileMode PrintMode { get; set; } = PrintFileMode.PrintLeavingControlCharacters;

        /// <summary>
        /// When a symlink is sent with the command printfile as, e.g. 0x04 
        /// </summary>
        public int? SymlinkDeviceNumber { get; set; } = null;

        /// <summary>
        /// When a symlink is sent with the command printfile as, e.g. 0x04 
        /// </summary>
        public int? SymlinkINodeNumber { get; set; } = null;

        /// <summary>
        /// Optional filename containing the 'R' font used by troff
        /// </summary>
        public string TroffRFontFile { get; set; } = string.Empty;

        /// <summary>
        /// Optional filename containing the 'I' font used by troff
        /// </summary>
        public string TroffIFontFile { get; set; } = string.Empty;

        /// <summary>
        /// Optional filename containing the 'B' font used by troff
        /// </summary>
        public string TroffBFontFile { get; set; } = string.Empty;

        /// <summary>
        /// Optional filename containing the 'S' font used by troff
        /// </summary>
        public string TroffSFontFile { get; set; } = string.Empty;

        public string SpoolID { get; set; } = string.Empty;

        /// <summary>
        /// Constructs an LPRJob associated with a particular queue, and the disk location of the the spool file.  
        /// </summary>
        public LPRJob(string queue_, string spoolFile_)
        {
            this.Queue = queue_;
            this.SpoolFile = spoolFile_;
            // The file name is taken from the spool path, and that name is written as the control
            // file's file-name line.
            this.FileName = Path.GetFileName(spoolFile_);
            
            // FileLength is only filled in when the spool file already exists at construction
            // time; otherwise it stays 0.
            if (File.Exists(this.SpoolFile))
            {
                FileLength = new FileInfo(this.SpoolFile).Length;
            }
        }

        /// <summary>
        /// Constructs an LPRJob associated with a particular queue and a data stream.  If the data stream can seek, FileLength will be set to the Length of the Stream
        /// as reported by default LPR 0x03 commands. 
        /// </summary>
        public LPRJob(string queue, Stream spoolStream, bool keepStreamOpen = false)
        {
            this.Queue = queue;
            this.SpoolStream = spoolStream;
            this.KeepStreamOpen = keepStreamOpen;

            // For streams that cannot seek, Length is not read, and FileLength stays 0.
            if (this.SpoolStream.CanSeek)
            {
                this.FileLength = this.SpoolStream.Length;
            }
        }
    }
}
