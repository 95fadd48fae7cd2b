/*
 * Converts printer settings between the flat IPrinterConfiguration form, whose members carry short
 * field-style names, and the typed PrinterConfiguration object. ToPrinterConfiguration builds a
 * new object from an interface instance. FromConfiguration writes an existing object back into an
 * interface instance in place. Both list the same fields, so a field added to one direction needs
 * the matching line in the other. Most values are copied as they are, while option-style fields
 * pass through FromString or FromInt32 on the way in and ToString or ToInt32 on the way out, and
 * both directions end by handing licensing to whichever licensing interface the instance also
 * implements.
 */
using TALMEVIO.VPSX.DataType;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Holds only extension methods on IPrinterConfiguration, so both conversions are called as
    /// instance methods on the flat record, for example record.ToPrinterConfiguration().
    /// </summary>
    public static class PrinterConfigurationExtensions
    {
        /// <summary>
        /// Reads every mapped member of c and returns a fresh PrinterConfiguration. Filters and
        /// then licensing are filled after the initializer, so the caller receives an object whose
        /// nine filter slots and licensing fields already reflect c. A null c fails with
        /// NullReferenceException on the first member read, because an extension method does not
        /// guard its receiver.
        /// </summary>
        public static PrinterConfiguration ToPrinterConfiguration(this IPrinterConfiguration c)
        {
            // Plain members are copied straight across. Option-style members such as
            // communications type, encryption device, error action, separator, trace and the
            // option sets are parsed with FromString, and the notification level with FromInt32.
            // What those parsers do with an empty or unknown string therefore decides the typed
            // value.
            var prtr = new PrinterConfiguration()
            {

                ServerId = c.VPSID,
                Name = c.PrtName,
                LongName = c.PRTLNAME,
                Account = c.ACCT,
                AffiliateClientTimeout = c.AFFLCLNTTO,
                AffiliateOffice = c.AFFLOFFICE,
                AffiliateOptions = c.AFFLOPTS,
                AffiliatePrint = c.AFFLPRINT,
                AlternatePrinter = c.ALTPRTR,
                AutoEject = c.AUTOEJCT,
                PrinterClass = c.CLASS,
                Color = c.COLOR,
                Compress = c.COMPRESS,
                CommunicationsType = CommunicationsType.FromString(c.COMMTYPE),
                Contact = c.CONTACT,
                Department = c.DEPT,
                DeviceType = c.DEVTYPE,
                DeviceModel = c.DEVMODEL,
                DeviceUser = c.DEVUSER,
                DevicePassword = c.DEVPASS,
                DeviceDescriptionSnmp = c.DevDescSNMP,
                DeviceDescriptionKeyword = c.DevDescKWD,
                Diverted = c.DIVERT,
                DivertReason = c.DIVERTRSN,
                Drained = c.DRAINED,
                Driver = c.DRIVER,
                Duplex = c.DUPLEX,
                EncryptionDeviceType = EncryptionDeviceType.FromString(c.EDEVICE),
                Encryption = c.ENCRYPT,
                EncryptionKey = c.EKEY,
                ErrorAction = TALMEVIO.VPSX.DataType.ErrorAction.FromString(c.ERRACTN),
                GroupName = c.GRPNAME,
                Hold = c.HOLD,
                JobOverlap = c.JOBOVLAP,
                Location = c.LOCATION,
                MailCharacterSet = c.MAILCSET,
                MailFileName = c.MAILFNAM,
                MailFrom = c.MAILFROM,
                MailSize = c.MAILSIZE,
                MailTo = c.MAILTO,
                ReplyTo = c.REPLYTO,
                MobileConnectorOptions = c.MCONOPTS,
                MfpXtAddress = c.MFPXTADDR,
                NotificationMail = c.NOTMAIL,
                NotificationLevel = TALMEVIO.VPSX.DataType.NotificationLevel.FromInt32(c.NOTLEVEL),
                Form = c.FORM,
                FormFeedSequence = c.FFSEQ,
                NewLineSequence = c.NLSEQ,
                PrinterCommandStart = c.PCMDSTRT,
                PrinterCommandEnd = c.PCMDEND,
                PJL = c.PJL,
                PpdFile = c.PPDFILE,
                PullPrinting = c.PULLPRINT,
                MobilePrinting = c.MOBILEPRINT,
                Queue = c.QUEUE,
                QueueTime = c.QTIME,
                Retain = c.RETAIN,
                Retry = c.RETRY,
                Separator = TALMEVIO.VPSX.DataType.Separator.FromString(c.SEPAR),
                SeparatorName = c.SEPNAME,
                SeparatorRestart = c.SEPRESTART,
                Snmp = c.SNMP,
                SnmpCommunity = c.SNMPCOMM,
                SnmpVpsxVersion = c.SNMPVPSXVERSION,
                SnmpVersion = c.SNMPVERSION,
                SnmpReadUser = c.SNMPREADUSER,
                SnmpAuthProtocol = c.SNMPAUTHPROT,
                SnmpAuthType = c.SNMPAUTHTYPE,
                SnmpAuthPassword = c.SNMPAUTHPSWD,
                SnmpPrivacyProtocol = c.SNMPPRIVPROT,
                SnmpPrivacyType = c.SNMPPRIVTYPE,
                SnmpPrivacyPassword = c.SNMPPRIVPSWD,
                SnmpContext = c.SNMPCONTEXT,
                SslOptions = c.SSLOPTS,
                Staple = c.STAPLE,
                TcpDisconnect = c.TCPDISC,
                TcpHost = c.TCPHOST,
                TcpAlternateHost = c.TCPALTHOST,
                TcpFamily = c.TCPFAMILY,
                TcpAlternateFamily = c.TCPALTFAMILY,
                TcpConnectionTimeout = c.TCPCTO,
                TcpMRD = c.TCPMRD,
                TcpPrinter = c.TCPPRTR,
                TcpRemotePort = c.TCPRPORT,
                Trace = TraceOptions.FromString(c.TRACE),
                Vpsx2Vpsx = c.VPSX2VPSX,
                WindowsColor = c.WINCOLOR,
                WindowsDuplex = c.WINDUPLEX,
                WindowsOrientation = c.WINORIENT,
                WindowsPaper = c.WINPAPER,
                ZplCommandCharacter = c.ZPLCHAR,
                BandwidthLimitKBPS = c.MAXKBPS,
                UserData1 = c.UDATA1,
                UserData2 = c.UDATA2,
                UserData3 = c.UDATA3,
                UserData4 = c.UDATA4,
                UserProperties = c.USRPROPS,
                BeaconType = c.BEACONTYPE,
                IBeaconUuid = c.IBEACONUUID,
                IBeaconUuidDefault = c.IBEACONUUIDDEFAULT,
                IBeaconMajorVersion = c.IBEACONMAJOR,
                IBeaconMinorVersion = c.IBEACONMINOR,
                PjlPassword = c.PJLPASS,
                MailOptions = MailOptions.FromString(c.MAILOPTS),
                PJLOptions = PJLOptions.FromString(c.PJLOPTS),
                PrinterOptions = PrinterOptions.FromString(c.PRTROPTS),
                TcpOptions = TCPOptions.FromString(c.TCPOPTS),
                WindowsOptions = WindowsOptions.FromString(c.WINOPTS),
                WindowsClientOptions = DataType.WindowsClientOptions.FromString(c.VWCOPTS)
            };

            // The flat record keeps nine filters as numbered triples (FILTERn, FnDTYPE, FnARGS),
            // while PrinterConfiguration keeps them in the indexed Filters collection. The counter
            // i steps from 0 to 8, so FILTER1 lands in Filters[0] and FILTER9 in Filters[8]. The
            // code writes into existing entries rather than adding them, so it relies on
            // PrinterConfiguration having at least nine filter entries once constructed; fewer
            // would throw an index exception here.
            int i = 0;
            prtr.Filters[i].Command = c.FILTER1;
            prtr.Filters[i].DataType = c.F1DTYPE;
            prtr.Filters[i].Arguments = c.F1ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER2;
            prtr.Filters[i].DataType = c.F2DTYPE;
            prtr.Filters[i].Arguments = c.F2ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER3;
            prtr.Filters[i].DataType = c.F3DTYPE;
            prtr.Filters[i].Arguments = c.F3ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER4;
            prtr.Filters[i].DataType = c.F4DTYPE;
            prtr.Filters[i].Arguments = c.F4ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER5;
            prtr.Filters[i].DataType = c.F5DTYPE;
            prtr.Filters[i].Arguments = c.F5ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER6;
            prtr.Filters[i].DataType = c.F6DTYPE;
            prtr.Filters[i].Arguments = c.F6ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER7;
            prtr.Filters[i].DataType = c.F7DTYPE;
            prtr.Filters[i].Arguments = c.F7ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER8;
            prtr.Filters[i].DataType = c.F8DTYPE;
            prtr.Filters[i].Arguments = c.F8ARGS;

            i++;
            prtr.Filters[i].Command = c.FILTER9;
            prtr.Filters[i].DataType = c.F9DTYPE;
            prtr.Filters[i].Arguments = c.F9ARGS;
            
            // Licensing is applied after all other fields, so anything it sets on prtr is not
            // overwritten by the initializer or the filter copy. Because of the else-if, at most
            // one licensing form is used. An instance implementing both interfaces gets only the
            // boolean form, and one implementing neither leaves the licensing state of prtr as
            // constructed.
            if (c is IBooleanPrinterLicensing b) b.ApplyToConfiguration(prtr);
            else if (c is IStringPrinterLicensing s) s.ApplyToConfiguration(prtr);
            return prtr;
        }





        /// <summary>
        /// Does the reverse of ToPrinterConfiguration by overwriting the members of c with the
        /// values of p rather than building a new record. Each typed option is turned back into its
        /// flat form, so the option properties of p must be non-null. Calling ToString or ToInt32
        /// on a null reference throws NullReferenceException, which leaves c partly updated, with
        /// only the fields before the failing one written.
        /// </summary>
        public static void FromConfiguration(this IPrinterConfiguration c, PrinterConfiguration p)
        {
            c.PrtName = p.Name;
            c.VPSID = p.ServerId;
            c.PRTLNAME = p.LongName;
            c.ACCT = p.Account;
            c.AFFLCLNTTO = p.AffiliateClientTimeout;
            c.AFFLOFFICE = p.AffiliateOffice;
            c.AFFLOPTS = p.AffiliateOptions;
            c.AFFLPRINT = p.AffiliatePrint;
            c.ALTPRTR = p.AlternatePrinter;
            c.AUTOEJCT = p.AutoEject;
            c.CLASS = p.PrinterClass;
            c.COLOR = p.Color;
            c.COMPRESS = p.Compress;
            // The typed value is written back as a string. A round trip through
            // ToPrinterConfiguration and this method keeps COMMTYPE stable only if
            // CommunicationsType.ToString produces text that FromString accepts, and the same
            // holds for every ToString and FromString pair below.
            c.COMMTYPE = p.CommunicationsType.ToString();
            c.CONTACT = p.Contact;
            c.DEPT = p.Department;
            c.DEVTYPE = p.DeviceType;
            c.DEVMODEL = p.DeviceModel;
            c.DEVUSER = p.DeviceUser;
            c.DEVPASS = p.DevicePassword;
            c.DIVERT = p.Diverted;
            c.DIVERTRSN = p.DivertReason;
            c.DRAINED = p.Drained;
            c.DRIVER = p.Driver;
            c.DUPLEX = p.Duplex;
            c.EDEVICE = p.EncryptionDeviceType.ToString();
            c.ENCRYPT = p.Encryption;
            c.EKEY = p.EncryptionKey;
            c.ERRACTN = p.ErrorAction.ToString();
            c.GRPNAME = p.GroupName;
            c.HOLD = p.Hold;
            c.JOBOVLAP = p.JobOverlap;
            c.LOCATION = p.Location;
            c.MAILCSET = p.MailCharacterSet;
            c.MAILFNAM = p.MailFileName;
            c.MAILFROM = p.MailFrom;
            c.MAILOPTS = p.MailOptions.ToString();
            c.MAILSIZE = p.MailSize;
            c.MAILTO = p.MailTo;
            c.REPLYTO = p.ReplyTo;
            c.MCONOPTS = p.MobileConnectorOptions;
            c.MFPXTADDR = p.MfpXtAddress;
            c.NOTMAIL = p.NotificationMail;
            // The record stores the notification level as an integer, so it is converted with
            // ToInt32, the counterpart of the FromInt32 used when reading.
            c.NOTLEVEL = p.NotificationLevel.ToInt32();
            c.FORM = p.Form;
            c.FFSEQ = p.FormFeedSequence;
            c.NLSEQ = p.NewLineSequence;
            c.PCMDSTRT = p.PrinterCommandStart;
            c.PCMDEND = p.PrinterCommandEnd;
            c.PJL = p.PJL;
            c.PJLOPTS = p.PJLOptions.ToString();
            c.PPDFILE = p.PpdFile;
            c.PULLPRINT = p.PullPrinting;
            c.MOBILEPRINT = p.MobilePrinting;
            c.PRTROPTS = p.PrinterOptions.ToString();
            c.QUEUE = p.Queue;
            c.QTIME = p.QueueTime;
            c.RETAIN = p.Retain;
            c.RETRY = p.Retry;
            c.SEPAR = p.Separator.ToString();
            c.SEPNAME = p.SeparatorName;
            c.SEPRESTART = p.SeparatorRestart;
            c.SNMP = p.Snmp;
            c.SNMPCOMM = p.SnmpCommunity;
            c.SNMPVPSXVERSION = p.SnmpVpsxVersion;
            c.SNMPVERSION = p.SnmpVersion;
            c.SNMPREADUSER = p.SnmpReadUser;
            c.SNMPAUTHPROT = p.SnmpAuthProtocol;
            c.SNMPAUTHTYPE = p.SnmpAuthType;
            c.SNMPAUTHPSWD = p.SnmpAuthPassword;
            c.SNMPPRIVPROT = p.SnmpPrivacyProtocol;
            c.SNMPPRIVTYPE = p.SnmpPrivacyType;
            c.SNMPPRIVPSWD = p.SnmpPrivacyPassword;
            c.SNMPCONTEXT = p.SnmpContext;
            c.SSLOPTS = p.SslOptions;
            c.STAPLE = p.Staple;
            c.TCPDISC = p.TcpDisconnect;
            c.TCPHOST = p.TcpHost;
            c.TCPALTHOST = p.TcpAlternateHost;
            c.TCPFAMILY = p.TcpFamily;
            c.TCPALTFAMILY = p.TcpAlternateFamily;
            c.TCPCTO = p.TcpConnectionTimeout;
            c.TCPMRD = p.TcpMRD;
            c.TCPOPTS = p.TcpOptions.ToString();
            c.TCPPRTR = p.TcpPrinter;
            c.TCPRPORT = p.TcpRemotePort;
            c.TRACE = p.Trace.ToString();
            // Filters are written back by fixed index, from Filters[0] to FILTER1 through
            // Filters[8] to FILTER9. Entries past index 8 are not copied. A collection with fewer
            // than nine entries throws an index exception partway through, after the fields above
            // have already been written into c.
            c.FILTER1 = p.Filters[0].Command;
            c.F1DTYPE = p.Filters[0].DataType;
            c.F1ARGS = p.Filters[0].Arguments;
            c.FILTER2 = p.Filters[1].Command;
            c.F2DTYPE = p.Filters[1].DataType;
            c.F2ARGS = p.Filters[1].Arguments;
            c.FILTER3 = p.Filters[2].Command;
            c.F3DTYPE = p.Filters[2].DataType;
            c.F3ARGS = p.Filters[2].Arguments;
            c.FILTER4 = p.Filters[3].Command;
            c.F4DTYPE = p.Filters[3].DataType;
            c.F4ARGS = p.Filters[3].Arguments;
            c.FILTER5 = p.Filters[4].Command;
            c.F5DTYPE = p.Filters[4].DataType;
            c.F5ARGS = p.Filters[4].Arguments;
            c.FILTER6 = p.Filters[5].Command;
            c.F6DTYPE = p.Filters[5].DataType;
            c.F6ARGS = p.Filters[5].Arguments;
            c.FILTER7 = p.Filters[6].Command;
            c.F7DTYPE = p.Filters[6].DataType;
            c.F7ARGS = p.Filters[6].Arguments;
            c.FILTER8 = p.Filters[7].Command;
            c.F8DTYPE = p.Filters[7].DataType;
            c.F8ARGS = p.Filters[7].Arguments;
            c.FILTER9 = p.Filters[8].Command;
            c.F9DTYPE = p.Filters[8].DataType;
            c.F9ARGS = p.Filters[8].Arguments;
            c.VPSX2VPSX = p.Vpsx2Vpsx;
            c.WINCOLOR = p.WindowsColor;
            c.WINDUPLEX = p.WindowsDuplex;
            c.WINORIENT = p.WindowsOrientation;
            c.WINPAPER = p.WindowsPaper;
            c.WINOPTS = p.WindowsOptions.ToString();
            c.VWCOPTS = p.WindowsClientOptions.ToString();
            c.ZPLCHAR = p.ZplCommandCharacter;
            c.MAXKBPS = p.BandwidthLimitKBPS;
            c.UDATA1 = p.UserData1;
            c.UDATA2 = p.UserData2;
            c.UDATA3 = p.UserData3;
            c.UDATA4 = p.UserData4;
            c.USRPROPS = p.UserProperties;
            c.DevDescSNMP = p.DeviceDescriptionSnmp;
            c.DevDescKWD = p.DeviceDescriptionKeyword;
            c.BEACONTYPE = p.BeaconType;
            c.IBEACONUUID = p.IBeaconUuid;
            c.IBEACONUUIDDEFAULT = p.IBeaconUuidDefault;
            c.IBEACONMAJOR = p.IBeaconMajorVersion;
            c.IBEACONMINOR = p.IBeaconMinorVersion;
            c.PJLPASS = p.PjlPassword;
            // Licensing is copied last, with the same precedence as in ToPrinterConfiguration. The
            // boolean form wins when c implements both interfaces, and nothing is copied when it
            // implements neither.
            if (c is IBooleanPrinterLicensing b) b.UpdateFromConfiguration(p);
            else if (c is IStringPrinterLicensing s) s.UpdateFromConfiguration(p);
        }

    }


}
