using System.ComponentModel;
using TALMEVIO.CommandLine;
using TALMEVIO.Extensions;
using TALMEVIO.Logging;

namespace TALMEVIO.VPSX;

/// <summary>
/// Represents a filter that processes attributes and character sets.
/// </summary>
/// <remarks>
/// The <see cref="Filter"/> class provides functionality to parse attribute files,
/// manage character set encoding, and log program information. It is designed to
/// work with specific attribute files and character sets to facilitate data processing.
/// </remarks>
public class Filter
{
    /// <summary>
    /// The character set used by this instance. This field backs the
    /// <see cref="CharacterSet"/> property.
    /// </summary>
    /// <remarks>
    /// Changing this field directly bypasses the console encoding update performed by the
    /// <see cref="CharacterSet"/> property; prefer using the property.
    /// </remarks>
    private CharacterSet _charSet;

    /// <summary>
    /// Error action types for the Set Error Action command.
    /// </summary>
    public enum ErrorAction
    {
        [Description("STOP")]
        Stop,

        [Description("HOLD")]
        Hold,

        [Description("DELETE")]
        Delete,
    }

    /// <summary>
    /// Name of the program (based on assembly name).
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Version of the program.
    /// </summary>
    public string Version { get; private set; }

    /// <summary>
    /// Holds the minimum log level for the log channel.
    /// </summary>
    public Level MinLogLevel
    {
        get { return Log.GetMinLogLevel(); }
        set { Log.SetMinLogLevel(value); }
    }

    public AttributeFile AttrFile { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Filter"/> class from the specified usage options.
    /// </summary>
    /// <param name="usageOpts">The usage options providing the program name and version.</param>
    /// <remarks>
    /// This constructor also sets the initial character set to UTF-8 and logs the program name and version.
    /// </remarks>
    public Filter(UsageOptions usageOpts)
        : this(usageOpts.ExeName, usageOpts.Version) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="Filter"/> class with the specified program name and version.
    /// </summary>
    /// <param name="name_">The name of the program.</param>
    /// <param name="version_">The version of the program.</param>
    /// <remarks>
    /// This constructor also sets the initial character set to UTF-8 and logs the program name and version.
    /// </remarks>
    public Filter(string name_, string version_)
    {
        // Name and Version are assigned first so that the startup log line below can include them.
        this.Name = name_;
        this.Version = version_;
        // Setting CharacterSet goes through the property rather than the field. That writes the
        // CharSet directive to standard output and switches the console to UTF-8 before anything
        // else is printed.
        this.CharacterSet = CharacterSet.UTF_8;
        Log.Info($"Starting {this.Name} - Version {this.Version}");
    }

    /// <summary>
    /// Parses the attribute file specified by the provided path.
    /// </summary>
    /// <param name="path_">The path to the attribute file to parse.</param>
    /// <returns>
    /// <see langword="true"/> if the attribute file was successfully parsed; otherwise, <see langword="false"/>.
    /// </returns>
    public bool ParseAttributeFile(string path_)
    {
        try
        {
            // AttrFile is replaced only when the constructor succeeds. On failure the previous
            // value, which may be null, is kept.
            this.AttrFile = new AttributeFile(path_);
            return true;
        }
        catch (Exception e)
        {
            Log.Error($"Error parsing attribute file: {path_}");
            Log.Error(e.Message);
            return false;
        }
    }

    /// <summary>
    /// Asynchronously parses the attribute file specified by the provided path.
    /// </summary>
    /// <param name="path">The path to the attribute file to parse.</param>
    /// <returns>
    /// <see langword="true"/> if the attribute file was successfully parsed; otherwise, <see langword="false"/>.
    /// </returns>
    public async Task<bool> ParseAttributeFileAsync(string path)
    {
        try
        {
            // Unlike the synchronous overload, AttrFile is assigned before parsing starts. If
            // ParseAsync throws, AttrFile is left holding an instance that is new and may be only
            // partly filled, and false is returned.
            this.AttrFile = new AttributeFile();
            await this.AttrFile.ParseAsync(path);
            return true;
        }
        catch (Exception e)
        {
            Log.Error($"Error parsing attribute file: {path}");
            Log.Error(e.Message);
            return false;
        }
    }

    /// <summary>
    /// Gets or sets the character set encoding used by the filter.
    /// </summary>
    /// <remarks>
    /// This property determines how text data is interpreted and encoded. The value
    /// represents the character set that will be used for text processing operations.
    /// </remarks>
    public CharacterSet CharacterSet
    {
        get => _charSet;
        set
        {
            // The console encoding is switched before the directive is written, so the directive
            // line already uses the new encoding. The backing field is updated last, only when
            // both steps succeed.
            try
            {
                CharacterSetUtils.SetConsoleToCharacterSet(value);
                Console.WriteLine("<!VPSX-CharSet>" + value.GetDescriptionAttribute());
                this._charSet = value;
            }
            catch (Exception e)
            {
                // A failure is logged and swallowed, so the getter keeps returning the previous
                // character set.
                Log.Error($"Error setting program output encoding to {value}: {e.Message}");
            }
        }
    }

    /// <summary>
    /// Commits any pending updates to the attribute file.
    /// </summary>
    public void CommitUpdates()
    {
        // The flush pushes every directive written so far to the spooler before the program
        // continues.
        Console.WriteLine("<!VPSX-CommitUpdates>");
        Console.Out.Flush();
    }

    /// <summary>
    /// Instructs VPSX not to print or process this file any further.
    /// </summary>
    public void DoNotPrint()
    {
        Console.WriteLine("<!VPSX-DoNotPrint>");
    }

    /// <summary>
    /// Sets the error action for the job processing.
    /// </summary>
    /// <param name="action_">The error action to set.</param>
    public void SetErrorAction(ErrorAction action_)
    {
        Console.WriteLine("<!VPSX-ERRACTN>" + action_.GetDescriptionAttribute());
    }

    /// <summary>
    /// Sets a VPSX error message.
    /// </summary>
    /// <param name="msg_">The error message to set.</param>
    public void SetVpsxError(string msg_)
    {
        // Whitespace-only text is rejected as well as null and empty text, so an empty Error
        // directive is never emitted.
        if (string.IsNullOrWhiteSpace(msg_))
        {
            throw new ArgumentException("Error message cannot be null or empty", nameof(msg_));
        }
        Console.WriteLine("<!VPSX-Error>" + msg_);
    }

    /// <summary>
    /// Instructs VPSX that no output file will be created.
    /// </summary>
    public void NoOutputFile()
    {
        Console.WriteLine("<!VPSX-NoOutputFile>");
    }

    /// <summary>
    /// Instructs VPSX that the program will be creating text output.
    /// </summary>
    public void ExpectTextOutput()
    {
        Console.WriteLine("<!VPSX-TextOutput>");
    }

    /// <summary>
    /// Updates the attribute file with the current page number.
    /// </summary>
    public void SetCurrentPage(int page_)
    {
        Console.WriteLine($"<!VPSX-PAGE>{page_}");
    }

    /// <summary>
    /// Copies the job to the specified printer while the job continues to print in
    /// its original location.
    /// This command can be used as often as necessary during a single run of the user program.
    /// </summary>
    /// <param name="printer_">The printer to which the job will be copied.</param>
    public void CopyJob(string printer_)
    {
        // Blank printer names are rejected before anything is written, so no partial Copy
        // directive reaches standard output.
        if (string.IsNullOrWhiteSpace(printer_))
        {
            throw new ArgumentException("Printer cannot be null or empty", nameof(printer_));
        }
        Console.WriteLine("<!VPSX-Copy>" + printer_);
    }

    /// <summary>
    /// Copies the job to the specified printer if the job continues processing.
    /// If VPSX reports PrintOK then the job will be copied to the specified printer;
    /// else, the program continues normally. This command can be used once only per user program run.
    /// If it is executed multiple times, VPSX will only act upon the last occurrence and ignore the rest.
    /// </summary>
    /// <param name="printer_">The printer to which the job will be copied.</param>
    public void CopyJobOnSuccess(string printer_)
    {
        if (string.IsNullOrWhiteSpace(printer_))
        {
            throw new ArgumentException("Printer cannot be null or empty", nameof(printer_));
        }
        Console.WriteLine("<!VPSX-CopyOnSuccess>" + printer_);
    }

    /// <summary>
    /// Instructs VPSX to divert this print job to the main printer.
    /// </summary>
    public void DivertJob()
    {
        Console.WriteLine("<!VPSX-Divert>");
    }

    /// <summary>
    /// Instructs VPSX to reroute this print job to the specified printer.
    /// </summary>
    public void RerouteJob(string printer_)
    {
        if (string.IsNullOrWhiteSpace(printer_))
        {
            throw new ArgumentException("Printer cannot be null or empty", nameof(printer_));
        }
        Console.WriteLine("<!VPSX-Reroute>" + printer_);
    }

    /// <summary>
    /// Updates the attribute file with a new VPSX job class.
    /// </summary>
    public void SetClass(string class_)
    {
        // Null is written as an empty value. In that case the directive is still emitted, with
        // nothing after the tag. The same null-to-empty rule applies to every string setter below.
        string _class = class_ ?? "";
        // The local attribute object is updated only when a file has been parsed. The console
        // directive is sent either way, so these setters also work before ParseAttributeFile is
        // called.
        if (this.AttrFile != null)
        {
            this.AttrFile.Class = _class;
        }
        Console.WriteLine("<!VPSX-SetClass>" + _class);
    }

    /// <summary>
    /// Updates the attribute file with the job classification.
    /// </summary>
    public void SetClassification(string classif_)
    {
        string _class = classif_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.Classification = _class;
        }
        Console.WriteLine("<!VPSX-SetClassif>" + _class);
    }

    /// <summary>
    /// Updates the attribute file with color status.
    /// </summary>
    public void SetColor(bool color_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.Color = color_;
        }
        // Flags are sent as the words Yes or No. The INI reader accepts Y or YES, ignoring case.
        string status = color_ ? "Yes" : "No";
        Console.WriteLine("<!VPSX-SetColor>" + status);
    }

    /// <summary>
    /// Updates the attribute file with the printer color status.
    /// </summary>
    public void SetPrintedColor(bool color_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.PrintedColor = color_;
        }
        string status = color_ ? "Yes" : "No";
        Console.WriteLine("<!VPSX-SetPrtColor>" + status);
    }

    /// <summary>
    /// Updates the attribute file with the job copies count.
    /// </summary>
    public void SetCopies(int copies_)
    {
        if (this.AttrFile != null)
        {
            // The value is not range-checked. Zero or negative counts are stored and sent exactly
            // as given.
            this.AttrFile.Copies = copies_;
        }
        Console.WriteLine($"<!VPSX-SetCopies>{copies_}");
    }

    /// <summary>
    /// Updates the attribute file with duplex status.
    /// </summary>
    public void SetDuplex(bool duplex_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.Duplex = duplex_;
        }
        string status = duplex_ ? "Yes" : "No";
        Console.WriteLine("<!VPSX-SetDuplex>" + status);
    }

    /// <summary>
    /// Updates the attribute file with the printer duplex status.
    /// </summary>
    public void SetPrintedDuplex(bool duplex_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.PrintedDuplex = duplex_;
        }
        string status = duplex_ ? "Yes" : "No";
        Console.WriteLine("<!VPSX-SetPrtDuplex>" + status);
    }

    /// <summary>
    /// Updates the attribute file with the end page number.
    /// </summary>
    public void SetEndPage(int page_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.EndPage = page_;
        }
        Console.WriteLine($"<!VPSX-SetEndPage>{page_}");
    }

    /// <summary>
    /// Updates the attribute file with the filename.
    /// </summary>
    public void SetFilename(string filename_)
    {
        string filename = filename_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.Filename = filename;
        }
        Console.WriteLine("<!VPSX-SetFilename>" + filename);
    }

    /// <summary>
    /// Updates the attribute file with the job form.
    /// </summary>
    public void SetForm(string form_)
    {
        string form = form_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.Form = form;
        }
        Console.WriteLine("<!VPSX-SetForm>" + form);
    }

    /// <summary>
    /// Updates the attribute file with the job format.
    /// </summary>
    public void SetFormat(string format_)
    {
        string format = format_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.Format = format;
        }
        Console.WriteLine("<!VPSX-SetFormat>" + format);
    }

    /// <summary>
    /// Updates the attribute file with the form definition file.
    /// </summary>
    public void SetFormDefinition(string fd_)
    {
        string formDef = fd_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.FormDefinition = formDef;
        }
        Console.WriteLine("<!VPSX-SetFormDefinition>" + formDef);
    }

    /// <summary>
    /// Updates the attribute file with hold status.
    /// </summary>
    public void SetHold(bool hold_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.Hold = hold_;
        }
        string status = hold_ ? "Yes" : "No";
        Console.WriteLine("<!VPSX-SetHold>" + status);
    }

    /// <summary>
    /// Updates the attribute file with the job name.
    /// </summary>
    public void SetJobName(string jn_)
    {
        string jobname = jn_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.JobName = jobname;
        }
        Console.WriteLine("<!VPSX-SetJobname>" + jobname);
    }

    /// <summary>
    /// Updates the attribute file with the BCC address for email notifications.
    /// </summary>
    public void SetEmailBCC(string bcc_)
    {
        string bcc = bcc_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.EmailBCC = bcc;
        }
        Console.WriteLine("<!VPSX-SetMailBCC>" + bcc);
    }

    /// <summary>
    /// Updates the attribute file with the CC address for email notifications.
    /// </summary>
    public void SetEmailCC(string cc_)
    {
        string cc = cc_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.EmailCC = cc;
        }
        Console.WriteLine("<!VPSX-SetMailCC>" + cc);
    }

    /// <summary>
    /// Updates the attribute file with the email character set.
    /// </summary>
    public void SetEmailCharacterSet(string cset_)
    {
        string charSet = cset_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.EmailCharacterSet = charSet;
        }
        Console.WriteLine("<!VPSX-SetMailCSet>" + charSet);
    }

    /// <summary>
    /// Updates the attribute file with the email attachment filename.
    /// </summary>
    public void SetEmailAttachmentFilename(string name_)
    {
        string filename = name_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.EmailAttachmentFilename = filename;
        }
        Console.WriteLine("<!VPSX-SetMailFile>" + filename);
    }

    /// <summary>
    /// Updates the attribute file with the sender email address.
    /// </summary>
    public void SetEmailFrom(string from_)
    {
        string from = from_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.EmailFrom = from;
        }
        Console.WriteLine("<!VPSX-SetMailFrom>" + from);
    }

    /// <summary>
    /// Updates the attribute file with the reply-to email address.
    /// </summary>
    public void SetEmailReplyTo(string reply_)
    {
        string replyTo = reply_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.EmailReplyTo = replyTo;
        }
        Console.WriteLine("<!VPSX-SetMailRply>" + replyTo);
    }

    /// <summary>
    /// Updates the attribute file with the recipient email address.
    /// </summary>
    public void SetEmailTo(string to_)
    {
        string to = to_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.EmailTo = to;
        }
        Console.WriteLine("<!VPSX-SetMailTo>" + to);
    }

    /// <summary>
    /// Sets the notification level for print job completion notices.
    /// </summary>
    public void SetNotificationLevel(int level_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.NotificationLevel = level_;
        }
        Console.WriteLine($"<!VPSX-SetNotLevel>{level_}");
    }

    /// <summary>
    /// Sets the email address to send print job completion notices to.
    /// </summary>
    public void SetNotificationEmailAddress(string email_)
    {
        string email = email_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.NotificationEmailAddress = email;
        }
        Console.WriteLine("<!VPSX-SetNotMail>" + email);
    }

    /// <summary>
    /// Updates the attribute file with the page definition file.
    /// </summary>
    public void SetPageDefinition(string pagedef_)
    {
        string pageDef = pagedef_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.PageDefinition = pageDef;
        }
        Console.WriteLine("<!VPSX-SetPagedef>" + pageDef);
    }

    /// <summary>
    /// Updates the attribute file with the number of pages.
    /// </summary>
    public void SetPages(int pages_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.Pages = pages_;
        }
        Console.WriteLine($"<!VPSX-SetPages>{pages_}");
    }

    /// <summary>
    /// Updates the attribute file with the job priority.
    /// </summary>
    public void SetPriority(int priority_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.Priority = priority_;
        }
        Console.WriteLine($"<!VPSX-SetPriority>{priority_}");
    }

    /// <summary>
    /// Updates the attribute file with the maximum queue time in seconds.
    /// </summary>
    public void SetMaxQueueTime(int time_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.MaxQueueTime = time_;
        }
        Console.WriteLine($"<!VPSX-SetQTime>{time_}");
    }

    /// <summary>
    /// Updates the attribute file with the job owner.
    /// </summary>
    public void SetOwner(string owner_)
    {
        string owner = owner_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.Owner = owner;
        }
        Console.WriteLine("<!VPSX-SetOwner>" + owner);
    }

    /// <summary>
    /// Updates the attribute file with the retain time in seconds.
    /// </summary>
    public void SetRetain(int retain_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.Retain = retain_;
        }
        Console.WriteLine($"<!VPSX-SetRetain>{retain_}");
    }

    /// <summary>
    /// Updates the attribute file with the remote queue name.
    /// </summary>
    public void SetRemoteQueue(string queue_)
    {
        string queue = queue_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.RemoteQueue = queue;
        }
        Console.WriteLine("<!VPSX-SetRmtQueue>" + queue);
    }

    /// <summary>
    /// Updates the attribute file with the separator page flag.
    /// </summary>
    public void SetSeparator(string separ_)
    {
        string separ = separ_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.Separator = separ;
        }
        Console.WriteLine("<!VPSX-SetSepar>" + separ);
    }

    /// <summary>
    /// Updates the attribute file with the starting page number.
    /// </summary>
    public void SetStartPage(int page_)
    {
        if (this.AttrFile != null)
        {
            this.AttrFile.StartPage = page_;
        }
        Console.WriteLine($"<!VPSX-SetStrtPage>{page_}");
    }

    /// <summary>
    /// Updates the attribute file with the job title.
    /// </summary>
    public void SetTitle(string title_)
    {
        string title = title_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.Title = title;
        }
        Console.WriteLine("<!VPSX-SetTitle>" + title);
    }

    /// <summary>
    /// Updates the attribute file with the first user-definable field.
    /// </summary>
    public void SetUData1(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData1 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata1>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the second user-definable field.
    /// </summary>
    public void SetUData2(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData2 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata2>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the third user-definable field.
    /// </summary>
    public void SetUData3(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData3 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata3>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the fourth user-definable field.
    /// </summary>
    public void SetUData4(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData4 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata4>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the fifth user-definable field.
    /// </summary>
    public void SetUData5(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData5 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata5>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the sixth user-definable field.
    /// </summary>
    public void SetUData6(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData6 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata6>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the seventh user-definable field.
    /// </summary>
    public void SetUData7(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData7 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata7>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the eighth user-definable field.
    /// </summary>
    public void SetUData8(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData8 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata8>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the ninth user-definable field.
    /// </summary>
    public void SetUData9(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData9 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata9>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the tenth user-definable field.
    /// </summary>
    public void SetUData10(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData10 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata10>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the eleventh user-definable field.
    /// </summary>
    public void SetUData11(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData11 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata11>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the twelfth user-definable field.
    /// </summary>
    public void SetUData12(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData12 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata12>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the thirteenth user-definable field.
    /// </summary>
    public void SetUData13(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData13 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata13>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the fourteenth user-definable field.
    /// </summary>
    public void SetUData14(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData14 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata14>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the fifteenth user-definable field.
    /// </summary>
    public void SetUData15(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData15 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata15>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the sixteenth user-definable field.
    /// </summary>
    public void SetUData16(string val_)
    {
        string udata = val_ ?? "";
        if (this.AttrFile != null)
        {
            this.AttrFile.UData16 = udata;
        }
        Console.WriteLine("<!VPSX-SetUdata16>" + udata);
    }

    /// <summary>
    /// Updates the attribute file with the specified user-definable field.
    /// </summary>
    /// <param name="idx_">The index of the user-definable field (1-16).</param>
    /// <param name="val_">The value to set for the specified field.</param>
    public void SetUData(int idx_, string val_)
    {
        // The index is 1-based and covers only 1 to 16. Any other value throws before any output
        // is written.
        switch (idx_)
        {
            case 1:
                this.SetUData1(val_);
                break;
            case 2:
                this.SetUData2(val_);
                break;
            case 3:
                this.SetUData3(val_);
                break;
            case 4:
                this.SetUData4(val_);
                break;
            case 5:
                this.SetUData5(val_);
                break;
            case 6:
                this.SetUData6(val_);
                break;
            case 7:
                this.SetUData7(val_);
                break;
            case 8:
                this.SetUData8(val_);
                break;
            case 9:
                this.SetUData9(val_);
                break;
            case 10:
                this.SetUData10(val_);
                break;
            case 11:
                this.SetUData11(val_);
                break;
            case 12:
                this.SetUData12(val_);
                break;
            case 13:
                this.SetUData13(val_);
                break;
            case 14:
                this.SetUData14(val_);
                break;
            case 15:
                this.SetUData15(val_);
                break;
            case 16:
                this.SetUData16(val_);
                break;
            default:
                throw new ArgumentException("Invalid UDATA field index", nameof(idx_));
        }
    }

    /// <summary>
    /// Instructs VPSX to suppress the set messages output.
    /// </summary>
    public void SuppressSetMessages()
    {
        Console.WriteLine("<!VPSX-SuppressSetMessages>");
    }
}
