using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using TALMEVIO.Logging;
using TALMEVIO.Util;

namespace TALMEVIO.VPSX
{
    /// <summary>
    /// Reads event lines from standard input, turns each into a typed argument object for the
    /// matching handler, and writes back one "token code" reply per line.
    /// </summary>
    public class XCMD
    {
        /// <summary>
        /// Receives the parsed event type and an instance of the configured argument type, already
        /// filled in from the line.
        /// </summary>
        public delegate ReturnCode ProcessEventDelegate(EventType type_, object args_);

        #region XCMDEvent Attribute class

        /// <summary>
        /// Marks a property that takes one positional argument from an event line. Order sets its
        /// position after sorting, and Name is used in error messages.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
        public class XCMDEventArgumentAttribute : Attribute
        {
            public string Name { get; private set; }
            public int Order { get; private set; }

            public XCMDEventArgumentAttribute(string name_, int order_)
            {
                Name = name_;
                Order = order_;
            }
        }

        #endregion

        #region DelegateAndArgs class

        /// <summary>
        /// Holds the handler and the argument layout for one event family, job or device. The name
        /// is used only in error messages.
        /// </summary>
        private sealed class DelegateAndArgs(string name_)
        {
            private readonly string _name = name_;
            private ConstructorInfo? _argConstructor;
            private List<ArgAttributeAndProperty> _args = [];
            private Type? _argsType;

            public ProcessEventDelegate? TheDelegate { get; set; }

            public Type? ArgsType
            {
                get => _argsType;

                // Any change of type rebuilds the constructor and the property list at once, so a
                // bad type throws here at setup time rather than on the first event.
                set
                {
                    if (_argsType != value)
                    {
                        _argsType = value;
                        ArgsTypeUpdated();
                    }
                }
            }

            /// <summary>
            /// A handler and an argument type only make sense together. Having neither is allowed
            /// and means events of this family are acknowledged with RC_OK and not dispatched.
            /// </summary>
            public void Validate()
            {
                var haveArgs     = _args.Count > 0;
                var haveDelegate = TheDelegate != null;
                if (haveArgs && !haveDelegate)
                {
                    throw new InvalidOperationException(string.Format(
                                                                      CultureInfo.InvariantCulture,
                                                                      "Arguments for {0} events were specified, but no delegate function was specified",
                                                                      _name));
                }

                if (haveDelegate && !haveArgs)
                {
                    throw new InvalidOperationException(string.Format(
                                                                      CultureInfo.InvariantCulture,
                                                                      "Delegate for {0} events was specified, but no arguments object type was specified",
                                                                      _name));
                }
            }

            /// <summary>
            /// Extra trailing arguments are ignored; only a shortfall is rejected. Every failure is
            /// thrown as ArgumentException, which Process turns into RC_ERR.
            /// </summary>
            public ReturnCode Invoke(EventType eventType_,
                                     List<string> stringArgs_)
            {
                // Example: three marked properties and two supplied arguments throws here, before
                // any object is created.
                if (stringArgs_.Count < _args.Count)
                {
                    throw new ArgumentException(string.Format(
                                                              CultureInfo.InvariantCulture,
                                                              "Expected {0} arguments, but only received {1}",
                                                              _args.Count,
                                                              stringArgs_.Count));
                }

                // Create the arguments object instance
                object? argsInstance = null;
                try
                {
                    // Validate has made sure that a handler implies an argument type, so the
                    // constructor is set whenever Process reaches this call.
                    argsInstance = _argConstructor!.Invoke(null);
                }
                catch (Exception)
                {
                    throw new ArgumentException(string.Format(
                                                              CultureInfo.InvariantCulture,
                                                              "Error creating object of type {0} for {1} arguments",
                                                              _argsType!.Name,
                                                              _name));
                }

                // Set each of the properties for the provided arguments
                for (var i = 0; i < _args.Count; i++)
                {
                    // Argument i goes to the i-th property in Order sequence, so the order values
                    // define the wire layout.
                    var arg      = _args[i];
                    var argValue = stringArgs_[i];

                    object propValue;
                    try
                    {
                        // Change the type of the input value to match the property we're setting
                        propValue = Convert.ChangeType(argValue, arg.Property!.PropertyType);
                    }
                    catch (Exception)
                    {
                        throw new ArgumentException(string.Format(
                                                                  CultureInfo.InvariantCulture,
                                                                  "Error converting {0} argument to {1} from string: {2}",
                                                                  arg.Attribute!.Name,
                                                                  arg.Property!.PropertyType.Name,
                                                                  stringArgs_[i]));
                    }

                    try
                    {
                        arg.Property.SetValue(argsInstance, propValue, null);
                    }
                    catch (Exception)
                    {
                        throw new ArgumentException($"Error setting {arg.Property.Name} property of arguments object to value of {arg.Attribute!.Name} attribute");
                    }
                } // args validation loop

                return TheDelegate!.Invoke(eventType_, argsInstance);
            }

            /// <summary>
            /// Clearing the type resets the layout to empty, which then counts as "no arguments" in
            /// Validate.
            /// </summary>
            private void ArgsTypeUpdated()
            {
                if (_argsType == null)
                {
                    _argConstructor = null;
                    _args.Clear();
                    return;
                }

                // Validate the type
                _argConstructor = _argsType.GetTypeInfo()
                                           .GetConstructor(Type.EmptyTypes);
                if (_argConstructor == null)
                {
                    throw new ArgumentException("No default constructor found for specified event argument object type.");
                }

                // Properties without the attribute are skipped. Two properties with the same Order
                // sort in an unspecified order, because List.Sort is not stable.
                _args = [];
                foreach (var property in _argsType.GetTypeInfo()
                                                  .GetProperties())
                {
                    var attrib = property.GetCustomAttribute<XCMDEventArgumentAttribute>();
                    if (attrib != null)
                    {
                        if (string.IsNullOrEmpty(attrib.Name))
                        {
                            throw new ArgumentException("Invalid XCMDEventArgumentAttribute - Name is required.");
                        }

                        _args.Add(new ArgAttributeAndProperty
                                  {
                                          Attribute = attrib,
                                          Property  = property
                                  });
                    }
                }

                _args.Sort(new OrderComparer());
            }
        }

        #endregion

        #region ArgAttributeAndProperty class

        private sealed class ArgAttributeAndProperty
        {
            public PropertyInfo? Property { get; init; }

            public XCMDEventArgumentAttribute? Attribute { get; init; }
        }

        #endregion

        #region OrderComparer class

        /// <summary>
        /// Assumes every entry has an attribute, which holds because only marked properties are
        /// added to the list.
        /// </summary>
        private sealed class OrderComparer : IComparer<ArgAttributeAndProperty>
        {
            public int Compare(ArgAttributeAndProperty? x,
                               ArgAttributeAndProperty? y)
            {
                return x!.Attribute!.Order.CompareTo(y!.Attribute!.Order);
            }
        }

        #endregion

        #region EventType enum

        /// <summary>
        /// Numbers below 100 are job events and numbers from 100 up are device events. IsJobEvent
        /// depends on this split.
        /// </summary>
        public enum EventType
        {
            // Job Events
            JOB_CREATED        = 1,      // Job creation in ImageServer
            JOB_PRINTING       = 2,      // Job sent to printer
            JOB_PRTERROR       = 3,      // Job failed to send to printer
            JOB_INTREQ         = 4,      // Job requires intervention
            JOB_CONVERROR      = 5,      // Job conversion error
            JOB_CONVERRORHOLD  = 6,      // Job conversion error leaving as held job
            JOB_CONVERRORDEL   = 7,      // Job conversion error deleting job
            JOB_STOPOPER       = 8,      // Job stopped by operator
            JOB_CANOPER        = 9,      // Job cancelled by operator
            JOB_CANPRTR        = 10,     // Job cancelled by printer
            JOB_PRINTED        = 11,     // Job printed from Driver - Client Server job has finished printing
            JOB_PRINTED_RET    = 12,     // Job printed from Driver - Client Server job has finished printing
            // but the ticket is being returned because of failure to send
            // the ticket to an incomplete output device.
            JOB_PURGED         = 13,     // Job purged
            JOB_HELD           = 14,     // Job held
            JOB_RELEASED       = 15,     // Job released
            JOB_ROUTED         = 16,     // Job routed
            JOB_PRTSTOPPED     = 17,     // Job partially printed and then stopped
            JOB_DELETED        = 18,     // Job deleted
            JOB_TRANSFERRED    = 19,     // Job transferred to a remote server

            // Device Events
            // The device needs to be running a printer handler that supports device
            // status events. To enable device status notification, set the
            // "Status Program", "Action Program", and "Arguments" boxes as follows:
            //    Status Program: $InstallPath$\Bin\deviceevent.dll
            //    Action Program:  Command window (Argument [CtrlE])
            //    Arguments:   XCMD_DevStat ^DevName ^FuncName
            // DevName - The name of the device. Insert variable $DevName$.
            // FuncName - The name of the function in XCMD.
            DEV_PRINTING = 100,     // Device starts printing
            DEV_IDLE     = 101,     // Device is idle
            DEV_ERROR    = 102,     // Device is in an error state
            DEV_INTREQ   = 103,     // Device requires intervention
            DEV_STOPPED  = 104,     // Device has been stopped
            DEV_READY    = 105,     // Device now in ready state
            DEV_WARNING  = 106,     // Device is in a warning state
            DEV_OFFLINE  = 107,     // Device is offline
            DEV_ONLINE   = 108,     // Device is online
            DEV_RETRY    = 109,     // Device is in a retry state
            DEV_DIVERTED = 110,     // Device has diverted a job

            DEV_ADD    = 111,     // A new device has been added in ImageServer Manager
            DEV_UPDATE = 112,     // The status of a device has changed to active
            DEV_DELETE = 113,     // A device has been deleted
        }

        #endregion

        #region ReturnCode enum

        /// <summary>
        /// Sent back as the integer after the transaction token on each reply line.
        /// </summary>
        public enum ReturnCode
        {
            RC_OK     = 0,      // Command has completed succesfully
            RC_ERR    = 1,      // Command has failed (ImageServer may retry)
            RC_ERRTMP = 2,      // Command has failed (ImageServer will NOT retry)
        }

        #endregion

        private readonly DelegateAndArgs _jobDA = new("job");
        private readonly DelegateAndArgs _devDA = new("device");
        private          bool            _processing;
        /// <summary>
        /// Set only after the console switch succeeds, so it always reflects an encoding that was
        /// actually applied.
        /// </summary>
        private          CharacterSet    _characterSet;

        public ProcessEventDelegate? JobDelegate
        {
            get => _jobDA.TheDelegate;

            set => _jobDA.TheDelegate = value;
        }

        public ProcessEventDelegate? DeviceDelegate
        {
            get => _devDA.TheDelegate;

            set => _devDA.TheDelegate = value;
        }

        public Type? JobArgsType
        {
            get => _jobDA.ArgsType;

            set => _jobDA.ArgsType = value;
        }

        public Type? DeviceArgsType
        {
            get => _devDA.ArgsType;

            set => _devDA.ArgsType = value;
        }

        public string Name { get; private set; }

        public string Version { get; private set; }

        public CharacterSet CharacterSet
        {
            get => _characterSet;

            // The "<!VPSX-CHARSET>" line goes to stdout, the same channel as the replies, so it
            // has to be written before any reply in the chosen encoding. A failure is logged and
            // the previous value is kept.
            set
            {
                try
                {
                    CharacterSetUtils.SetConsoleToCharacterSet(value);

                    // After switching the encoding we still need to report to INTRINT what encoding we're *supposed* to be using.
                    Console.Out.WriteLine("<!VPSX-CHARSET>" + EnumUtils.GetDescription(value));

                    _characterSet = value;
                }
                catch (Exception ex)
                {
                    Log.Error($"Error setting program output encoding to {value}: {ex.Message}");
                }
            }
        }

        public XCMD(CommandLine.UsageOptions opts) : this(opts.ExeName, opts.Version) { }

        /// <summary>
        /// Setting CharacterSet here writes the charset line to stdout as soon as the object is
        /// constructed.
        /// </summary>
        public XCMD(string name_,
                    string version_)
        {
            Name = name_;
            Version = version_;
            CharacterSet = CharacterSet.UTF_8;
        }

        /// <summary>
        /// Depends on the numbering in EventType. A new job event numbered 100 or higher would be
        /// sent to the device handler.
        /// </summary>
        private static bool IsJobEvent(EventType event_)
        {
            // Job events being < 100 and device events being >= 100.
            return event_ < EventType.DEV_PRINTING;
        }

        private static bool IsDeviceEvent(EventType event_)
        {
            return !IsJobEvent(event_);
        }

        /// <summary>
        /// Returns 0 when stdin closes and 1 on a line with fewer than two fields. Any other bad
        /// line gets an RC_ERR reply and the loop carries on.
        /// </summary>
        public int Process()
        {
            // Only guards against nested or concurrent calls. After a normal finish the flag is
            // cleared, so Process can be called again. An early return on a short line leaves it
            // set.
            if (_processing)
            {
                throw new InvalidOperationException("XCMD.Process() has already been called");
            }

            Log.Info("Starting " + Name + " - Version " + Version);

            // Setup problems surface here, before any input is read, rather than partway through
            // the stream.
            _jobDA.Validate();
            _devDA.Validate();

            _processing = true;

            String? line;

            // Continuously process commands from stdin until told to stop
            while ((line = Console.In.ReadLine()) != null)
            {
                var argList = SplitInputLine(line);

                // There needs to be at least a transaction token, and the event number
                // (job/dev printing, etc.)
                if (argList.Count < 2)
                {
                    Log.Fatal("XCMD.Process() received line with less than two arguments");
                    Log.Fatal("Cannot process without token and event number!");

                    // A blank line also ends up here, because it splits into an empty list, which
                    // stops all further processing.
                    return 1;
                }

                // Save the transaction token and the event number
                var tran    = argList[0];
                var evtNum  = argList[1];

                // Remove the parsed arguments from the list
                argList.RemoveRange(0, 2);

                var rc = ReturnCode.RC_OK;

                // Find the event type that corresponds to the event number
                var eventNum = 0;
                // Enum.IsDefined rejects numbers with no matching member, such as 50, so an
                // undefined value is never passed to a handler.
                if (!int.TryParse(evtNum, out eventNum) ||
                    !Enum.IsDefined(typeof(EventType), eventNum))
                {
                    Log.Error("XCMD.Process() received invalid event number: " + evtNum);
                    rc = ReturnCode.RC_ERR;
                }
                else
                {
                    var ev = (EventType)eventNum;

                    // When the family has no handler, rc stays RC_OK and the event is acknowledged
                    // without being processed.
                    var da = IsJobEvent(ev) ? _jobDA : _devDA;
                    if (da.TheDelegate != null)
                    {
                        try
                        {
                            rc = da.Invoke(ev,
                                           argList);
                        }
                        catch (Exception ex)
                        {
                            // Handler exceptions are caught as well, so one bad event cannot end
                            // the loop. It is only logged and answered with RC_ERR.
                            Log.Warn(ex.Message);
                            rc = ReturnCode.RC_ERR;
                        }
                    }
                }

                // Respond to ImageServer with the transaction token and the return code
                Console.Out.WriteLine(
                                      string.Format(
                                                    CultureInfo.InvariantCulture,
                                                    "{0} {1}",
                                                    tran,
                                                    (int)rc));
            } // process input commands loop

            _processing = false;
            Log.Info("Stopping " + Name + " - Version " + Version);

            // Command was completed.  Return the status of the operation
            return 0;
        }

        /// <summary>
        /// Process the argument list separately, splitting arguments by whitespace,
        /// but allowing for double-quoted arguments with spaces in them
        /// </summary>
        private static List<string> SplitInputLine(string line_)
        {
            // Splits on whitespace outside quotes. Two quote marks in a row ("") become one
            // literal quote. A bare "-" stands for an empty argument unless it came from a quoted
            // string, and a token that is only a single quote mark also becomes empty.
            var list = new List<string>();

            if (line_ == null)
            {
                return list;
            }

            var line = line_.Trim();

            if (string.IsNullOrEmpty(line))
            {
                return list;
            } // return an empty list for empty strings

            var inQuotes                = false;
            var quotedStringEndedInDash = false;
            // Starts as true so that a quote at the very start of the line counts as opening a
            // token.
            var prevCharIsQuote         = true;
            var prevChar                = '\0';
            var cur                     = new StringBuilder();

            // Split on whitespace or double-quote, with double-quotes excluded

            // For each character in the line
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];

                // If the character is a double-quote
                if (c == '"')
                {
                    // If the previous character was also a double-quote (""), then
                    // treat it as an actual quote.
                    if (prevChar == '"')
                    {
                        cur.Append('"');
                        // Clearing c stops the second quote of the pair from counting as the
                        // previous quote, so the quoted state is not toggled.
                        c = '\0';
                    }
                    // Otherwise, specify that we're in a double-quote phrase (only when it was a single double-quote)
                    else if (prevCharIsQuote)
                    {
                        // Records that the token began with a quote, so a quoted "-" is kept as a
                        // literal dash.
                        quotedStringEndedInDash = true;
                    }

                    prevCharIsQuote = false;
                } // double-quote encountered

                else
                {
                    // If not in a string with double-quotes, toggle inQuotes on the
                    // previous character being a quote (not this one)
                    if (prevChar == '"')
                    {
                        // The state changes when the character after a quote arrives, not at the
                        // quote itself. That is how "" can be told apart from a closing quote.
                        inQuotes = !inQuotes;
                    }

                    // If the character is whitespace
                    if (char.IsWhiteSpace(c))
                    {
                        // If we're in quotes, add the character to our buffer
                        if (inQuotes)
                        {
                            cur.Append(c);
                        }
                        // otherwise...
                        else
                        {
                            // Add the buffer to our list of edited args and clear the buffer
                            if (cur.Length > 0)
                            {
                                // Example: the input -  "-" gives "" for the bare dash and "-" for
                                // the quoted one.
                                var argument = (cur.ToString() == "\"" || (!quotedStringEndedInDash && cur.ToString() == "-")) ? "" : cur.ToString();
                                list.Add(argument);
                                cur = new StringBuilder();
                                prevCharIsQuote = true;
                                quotedStringEndedInDash = false;
                            }
                        }
                    } // whitespace encountered

                    else
                    {
                        prevCharIsQuote = false;
                        cur.Append(c);
                    }
                } // any symbol/letter/etc.

                // This runs for every character, including whitespace, so a quote followed by a
                // space still toggles the quoted state.
                prevChar = c;
            }

            // If there's anything left in the buffer, add it to our list of edited args
            if (cur.Length > 0)
            {
                // The last token goes through the same empty-argument mapping, because there is no
                // trailing whitespace to flush it.
                var argument = (cur.ToString() == "\"" || (!quotedStringEndedInDash && cur.ToString() == "-")) ? "" : cur.ToString();
                list.Add(argument);
            }

            return list;
        }
    }
}
