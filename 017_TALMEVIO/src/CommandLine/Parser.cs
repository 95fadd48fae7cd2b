/*
 * Binds command-line arguments to the public properties of T that carry OptionAttribute. On first
 * use, ParseHelper reflects over T and builds lookup maps for short names, long names and unique
 * first-character shortcuts. That result is cached in _helper, so CaseSensitive and AllowShortcuts
 * must be set before the first Parse or GetUsage. Parse strips the prefix Mode requires, resolves
 * each argument through the maps, and takes its value inline or from the next argument. It stores
 * the value through OptionAndProperty, whose ValueSet flags then drive help detection and the
 * required-option check, while GetUsage builds help text from the same cached metadata.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Linq;

namespace TALMEVIO.CommandLine
{
    public class Parser<T> : ICommandLineParser where T : new()
    {
        /// <summary>
        /// Pairs one option with its property and precomputes how values are stored: as a flag, as
        /// a collection element, or as a single converted value.
        /// </summary>
        private sealed class OptionAndProperty
        {
            public OptionAttribute Option;
            public PropertyInfo Property;

            public bool IsFlag;
            public bool IsCollection;
            public Type CollectionType;
            public ConstructorInfo CollectionConstructor;
            public MethodInfo CollectionAddMethod;

            public bool ValueSet;

            public OptionAndProperty(OptionAttribute opt_, PropertyInfo prop_)
            {
                Option = opt_;
                Property = prop_;

                // Only an exact bool is a flag; a bool? property takes a value like any other
                // nullable type.
                IsFlag = Property.PropertyType == typeof(System.Boolean);
                IsCollection = false;
                CollectionType = null;

                ValueSet = false;

                if (IsFlag == false)
                {
                    TypeInfo propertyType = Property.PropertyType.GetTypeInfo();

                    // The first ICollection<X> interface found marks a collection. For a List<int>
                    // property, X is int and each occurrence adds one element.
                    foreach (var iface in propertyType.GetInterfaces())
                    {
                        if (iface.GetTypeInfo().IsGenericType && iface.GetGenericTypeDefinition() == typeof(System.Collections.Generic.ICollection<>))
                        {
                            IsCollection = true;
                            // Takes the element type from the ICollection<X> interface itself.
                            CollectionType = iface.GetGenericArguments()[0];
                            // Null when the type has no public parameterless constructor, for
                            // example an interface-typed property. SetValue reports this only if
                            // the property is still null when it is first used.
                            CollectionConstructor = propertyType.GetConstructor(Type.EmptyTypes);
                            // Null when no public one-argument Add exists; SetValue reports that
                            // case.
                            CollectionAddMethod = propertyType.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);

                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Flags ignore value_. Collections append, so -n 1 -n 2 adds both, while any other
            /// property is overwritten by each later occurrence.
            /// </summary>
            public void SetValue(T target_, string arg_, String value_)
            {
                if (IsFlag)
                {
                    Property.SetValue(target_, !Option.InvertedFlag, null);
                }
                else if (IsCollection)
                {
                    var collectionVal = Property.GetValue(target_, null);
                    if (collectionVal == null)
                    {
                        if (CollectionConstructor == null)
                        {
                            throw new InvalidPropertyException(
                                string.Format("The '{0}' property for argument '{1}' is a reference type and does not provide a default constructor.", Property.Name, arg_)
                            )
                            { Property = Property, Arg = arg_ };
                        }
                        // The collection is created lazily and stored back, so later occurrences
                        // add to the same instance.
                        collectionVal = CollectionConstructor.Invoke(null);
                        Property.SetValue(target_, collectionVal, null);
                    }

                    if (CollectionAddMethod == null)
                    {
                        throw new InvalidPropertyException(
                            string.Format("The '{0}' property for argument '{1}' does not provide an Add method that takes a single argument.", Property.Name, arg_)
                        )
                        { Property = Property, Arg = arg_ };
                    }

                    CollectionAddMethod.Invoke(collectionVal, new object[] { ParseString(arg_, value_, CollectionType) });
                }
                else
                {
                    // For a Nullable property such as int?, the text is converted to the
                    // underlying int, since Convert.ChangeType cannot target Nullable<T> directly.
                    var underlyingNullableType = Nullable.GetUnderlyingType(Property.PropertyType);
                    if (underlyingNullableType != null)
                    {
                        Property.SetValue(target_, ParseString(arg_, value_, underlyingNullableType), null);
                    }
                    else
                    {
                        Property.SetValue(target_, ParseString(arg_, value_, null), null);
                    }
                }

                // Reset at the start of each parse.
                ValueSet = true;
            }

            /// <summary>
            /// Converts with Convert.ChangeType, so the target type must be reachable from a string
            /// that way. Any failure is rethrown as InvalidOptionValueException carrying the
            /// property, argument, text and type, with the original exception as the inner
            /// exception.
            /// </summary>
            private object ParseString(string arg, string val, Type type = null)
            {
                type = type ?? Property.PropertyType;

                try
                {
                    var ret = Convert.ChangeType(val, type);

                    return ret;
                }
                catch (Exception ex)
                {
                    throw new InvalidOptionValueException(string.Format("Failed to convert value '{0}' for argument '{1}' to type '{2}'", val, arg, type.FullName), ex)
                    {
                        Property = Property,
                        Arg = arg,
                        Value = val,
                        TargetType = type
                    };
                }
            }
        }

        /// <summary>
        /// Holds the reflected option table and the case-folding rules used for every lookup during
        /// one parser's lifetime.
        /// </summary>
        private sealed class ParseHelper
        {
            public bool CaseSensitive;
            public bool AllowShortcuts;
            public List<OptionAndProperty> AllOptions = new List<OptionAndProperty>();
            public Dictionary<string, OptionAndProperty> ShortNameMap = new Dictionary<string, OptionAndProperty>();
            public Dictionary<string, OptionAndProperty> LongNameMap = new Dictionary<string, OptionAndProperty>();
            public Dictionary<char, OptionAndProperty> FirstCharMap = new Dictionary<char, OptionAndProperty>();
            public string AmbiguousFirstChars = string.Empty;

            public ParseHelper(Parser<T> parser_, Type t_)
            {
                CaseSensitive = parser_.CaseSensitive;
                AllowShortcuts = parser_.AllowShortcuts;

                TypeInfo typeInfo = t_.GetTypeInfo();

                // Only the first OptionAttribute on each public property counts, and properties
                // without one are ignored.
                var props = typeInfo.GetProperties();
                foreach (var property in props)
                {
                    var optAttr = property.GetCustomAttributes<OptionAttribute>().FirstOrDefault();
                    if (optAttr != null)
                    {
                        if (string.IsNullOrEmpty(optAttr.ShortName))
                        {
                            throw new InvalidOptionException("Invalid OptionAttribute specified - ShortName is required.")
                            {
                                Option = optAttr
                            };
                        }

                        // Duplicate detection uses the folded key, so without CaseSensitive the
                        // short names Out and out clash.
                        var key = ToMapKey(optAttr.ShortName);
                        if (ShortNameMap.ContainsKey(key) == true)
                        {
                            throw new InvalidOptionException("Duplicate OptionAttribute specified: " + optAttr.ShortName)
                            {
                                Option = optAttr
                            };
                        }

                        var op = new OptionAndProperty(optAttr, property);
                        AllOptions.Add(op);

                        ShortNameMap[key] = op;
                        if (string.IsNullOrEmpty(optAttr.LongName) == false)
                        {
                            // Long names are not checked for duplicates; a later property with the
                            // same folded long name replaces the earlier entry.
                            LongNameMap[ToMapKey(optAttr.LongName)] = op;
                        }

                        // A first character maps to its option while it is unique. When a second
                        // option shares it, the entry is removed and the character is appended to
                        // AmbiguousFirstChars. So short names alpha and beta give shortcuts a and
                        // b, but alpha and apple give none.
                        if (AllowShortcuts == true)
                        {
                            var shortcutKey = ToMapCharKey(optAttr.ShortName[0]);
                            if (FirstCharMap.ContainsKey(shortcutKey) == true)
                            {
                                FirstCharMap.Remove(shortcutKey);
                                AmbiguousFirstChars += shortcutKey;
                            }
                            else
                            {
                                FirstCharMap[shortcutKey] = op;
                            }
                        }
                    }
                }
            }

            private char ToMapCharKey(char char_)
            {
                return CaseSensitive == true ? char_ : char.ToLower(char_);
            }


            private string ToMapKey(string arg_)
            {
                return CaseSensitive == true ? arg_ : arg_.ToLower();
            }

            public bool HasSingleCharShortcut(string arg_)
            {
                return arg_.Length > 0 && FirstCharMap.ContainsKey(ToMapCharKey(arg_[0]));
            }

            /// <summary>
            /// Looks up the long-name map first, then the short-name map, then the shortcut map,
            /// but only for a single-character argument; with ShortName out, both out and o resolve
            /// to it. wasLong_ is true only for a long-name hit, and a long name wins over another
            /// option's identical short name.
            /// </summary>
            public OptionAndProperty FindOption(string arg_, out bool wasLong_)
            {
                var key = ToMapKey(arg_);

                OptionAndProperty op = null;
                if (LongNameMap.TryGetValue(key, out op) == true)
                {
                    wasLong_ = true;
                }
                else
                {
                    wasLong_ = false;
                    if (ShortNameMap.TryGetValue(key, out op) == false && AllowShortcuts == true)
                    {
                        if (arg_.Length == 1)
                        {
                            FirstCharMap.TryGetValue(ToMapCharKey(arg_[0]), out op);
                        }
                    }
                }

                return op;
            }
        }

        /// <summary>
        /// Built lazily by Parse or GetUsage and reused afterwards.
        /// </summary>
        private ParseHelper _helper;

        public bool CaseSensitive { get; set; }
        public bool AllowShortcuts { get; set; }
        public bool ErrorOnUnknownArguments { get; set; }

		public OptionMode Mode { get; set; }

        /// <summary>
        /// Defaults are case-insensitive matching, shortcuts on, unknown arguments collected rather
        /// than thrown, and a single dash for short names with a double dash for long ones.
        /// </summary>
        public Parser()
        {
            CaseSensitive = false;
            AllowShortcuts = true;
            ErrorOnUnknownArguments = false;
			Mode = OptionMode.SingleDashShortDoubleDashLong;
			UnknownArguments = new List<string>();
        }

		/// <summary>
		/// Returns the parsed T boxed as object and discards the help indicator.
		/// </summary>
		public object ParseArgs(string[] args_)
		{
			return Parse(args_);
		}

		public T Parse(string[] args_)
		{
			bool foo = false;
			return Parse(args_, out foo);
		}

        /// <summary>
        /// Returns a fresh T on each call. UnknownArguments is not cleared here, so unknown
        /// arguments collect across calls on the same parser.
        /// </summary>
        public T Parse(string[] args_, out bool helpRequested_)
        {
            T target = new T();
            if (_helper == null)
            {
                _helper = new ParseHelper(this, target.GetType());
            }
            // Resetting every ValueSet makes the help and required checks below reflect only this
            // call's arguments.
            foreach (var op in _helper.AllOptions)
            {
                op.ValueSet = false;
            }

            for (int i = 0; i < args_.Length; i++)
            {
                var curr = args_[i];

                // Empty strings are skipped rather than reported as unknown.
                if (curr.Length == 0) continue;

                string value = string.Empty;
				bool doubleDashes = false;

                switch (Mode)
                {
                    // Slash mode carries the value inline: /out:"a b" gives name out and value a b
                    // once the surrounding quotes are removed. Without a colon, the value stays
                    // empty.
                    case OptionMode.ForwardSlashes:
                        {
                            if (curr[0] != '/')
                            {
                                UnknownArgumentFound(args_[i]);
                                continue;
                            }

                            curr = curr.Remove(0, 1);
                            int idx = curr.IndexOf(':');
                            if (idx != - 1)
                            {
                                value = curr.Substring(idx + 1);
                                curr = curr.Substring(0, idx);

                                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                                {
                                    value = value.Remove(value.Length - 1, 1);
                                    value = value.Remove(0, 1);
                                }
                            }

                        }
                        break;

                    case OptionMode.SingleDashes:
                        {
                            if (curr[0] != '-')
                            {
                                UnknownArgumentFound(args_[i]);
                                continue;
                            }

                            curr = curr.Remove(0, 1);
                        }
                        break;

					case OptionMode.SingleDashShortDoubleDashLong:
						{
							// The double-dash test must come first, since a -- argument also
							// starts with a single dash.
							if (curr.StartsWith("--"))
							{
								curr = curr.Remove(0, 2);
								doubleDashes = true;
							}
							else if (curr[0] == '-')
							{
								curr = curr.Remove(0, 1);
							}
							else
							{
								UnknownArgumentFound(args_[i]);
								continue;
							}
						}
						break;
                }

                bool isLongArg = false;
				OptionAndProperty optProp = _helper.FindOption(curr, out isLongArg);

                if (optProp == null)
                {
                    UnknownArgumentFound(args_[i]);
                }
				else if (Mode == OptionMode.SingleDashShortDoubleDashLong && doubleDashes != isLongArg)
				{
					UnknownArgumentFound(args_[i]);
				}
				else
                {
                    // Outside slash mode, a non-flag option consumes the next element as its value
                    // even when it starts with a dash, so -n 5 sets n to 5 and skips the 5. Slash
                    // mode never looks ahead.
                    if (optProp.IsFlag == false && Mode != OptionMode.ForwardSlashes)
                    {
                        if ((i + 1) >= args_.Length)
                        {
							throw new MissingOptionValueException("Argument " + curr + " specified without required value")
							{
								Option = optProp.Option
							};
						}

                        value = args_[++i];
                    }

                    // curr is the name without its prefix and serves only in error messages.
                    optProp.SetValue(target, curr, value);
                }
            }

            // Any help option that was set suppresses the required check, so -h alone succeeds
            // without the required arguments.
            helpRequested_ = _helper.AllOptions.Where(op => op.Option.IsHelp && op.ValueSet).FirstOrDefault() != null;
            if (helpRequested_ == false)
            {
                // Only the first missing required option found is reported, and the message shows
                // its short name with / or -.
                var missing = _helper.AllOptions.Where(op => op.Option.Required && !op.ValueSet).FirstOrDefault();
                if (missing != null)
                {
					char argDenotion = Mode == OptionMode.ForwardSlashes ? '/' : '-';
					throw new MissingOptionException($"Missing required argument: {argDenotion}{missing.Option.ShortName}")
                    {
                        Option = missing.Option
                    };
                }
            }

            return target;
        }

        /// <summary>
        /// With ErrorOnUnknownArguments set, the first unknown argument throws. Otherwise the
        /// argument is recorded whole, including its prefix, in UnknownArguments.
        /// </summary>
        private void UnknownArgumentFound(string arg)
        {
            if (ErrorOnUnknownArguments == true)
            {
                throw new UnknownArgumentFound("Unexpected argument found: " + arg)
                {
                    Arg = arg
                };
            }
            else
            {
                UnknownArguments.Add(arg);
            }
        }

        public List<string> UnknownArguments
        {
            get;
            private set;
        }

        /// <summary>
        /// Writes a header with name and version, then the usage example, required options under
        /// Arguments:, optional ones under Options:, and finally AdditionalInfo.
        /// </summary>
        public string GetUsage(UsageOptions opts_)
        {
            ArgumentNullException.ThrowIfNull(opts_);

            if (_helper == null)
            {
                _helper = new ParseHelper(this, new T().GetType());
            }

            // Missing prefix and separator characters are written into the caller's opts_ object
            // itself, so a later call under another Mode keeps the first values.
            if (opts_.ArgBeginChar == null)
            {
                opts_.ArgBeginChar = Mode == OptionMode.ForwardSlashes ? '/' : '-';
            }

            if (opts_.ArgValueSeparatorChar == null)
            {
                opts_.ArgValueSeparatorChar = Mode == OptionMode.ForwardSlashes ? ':' : ' ';
            }

            var sb =
                new StringBuilder(opts_.ExeName)
                .Append(" - Version ")
                .Append(opts_.Version)
                .AppendLine()
                .AppendLine()
                .AppendLine(@"Usage:")
                .Append(@"   ")
                .AppendLine(opts_.UsageExample)
                .AppendLine();
            
            var required = _helper.AllOptions.Where(op => op.Option.Required).ToList();
            var optional = _helper.AllOptions.Where(op => !op.Option.Required).ToList();

            if (required.Count > 0)
            {
                sb.AppendLine(@"Arguments:");
                foreach (var op in required)
                {
                    AppendUsageForOption(sb, opts_, op);
                }
            }

            if (optional.Count > 0)
            {
                sb.AppendLine(@"Options:");
                foreach (var op in optional)
                {
                    AppendUsageForOption(sb, opts_, op);
                }
            }

            if (string.IsNullOrEmpty(opts_.AdditionalInfo) == false)
            {
                sb.AppendLine().AppendLine(opts_.AdditionalInfo);
            }

            return sb.ToString();
        }

        public void PrintUsage(UsageOptions opts_)
        {
			Console.WriteLine("");
            Console.WriteLine(GetUsage(opts_));
			Console.WriteLine("");

		}

        /// <summary>
        /// Expects _helper to exist already, as GetUsage ensures. Take ShortName out and LongName
        /// output in double-dash mode with both Include flags set: the names are -o (only when the
        /// shortcut map has an entry for o), -out and --output.
        /// </summary>
        public System.Collections.Generic.List<string> GetPossibleArgNames(UsageOptions usageOpts, OptionAttribute option)
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
            char argBeginChar = usageOpts.ArgBeginChar.GetValueOrDefault('-');
            if (usageOpts.IncludeShortcuts == true && _helper.HasSingleCharShortcut(option.ShortName))
            {
                names.Add($"{argBeginChar}{option.ShortName[0]}");
            }

            names.Add($"{argBeginChar}{option.ShortName}");

            if (usageOpts.IncludeLongNames == true && string.IsNullOrEmpty(option.LongName) == false)
            {
                string argName = (Mode == OptionMode.SingleDashShortDoubleDashLong ? "--" : argBeginChar + "") + option.LongName;
                names.Add(argName);
            }

            return names;
        }

        /// <summary>
        /// The value hint follows the separator, for example " Int32" with dashes or ":String ..."
        /// for a slash-mode collection, and flags get none. ArgValueSeparatorChar must already be
        /// set, which GetUsage does.
        /// </summary>
        private void AppendUsageForOption(StringBuilder sb_, UsageOptions opts_, OptionAndProperty op_)
        {
            string valType = string.Empty;

            if (op_.IsCollection)
            {
                valType = string.IsNullOrEmpty(op_.Option.UsageValueType) ? op_.CollectionType.Name : op_.Option.UsageValueType;
                valType = opts_.ArgValueSeparatorChar.Value + valType + " ...";
            }
            else if (op_.IsFlag == false)
            {
                valType = string.IsNullOrEmpty(op_.Option.UsageValueType) ? op_.Property.PropertyType.Name : op_.Option.UsageValueType;
                valType = opts_.ArgValueSeparatorChar.Value + valType;
            }

			var names = GetPossibleArgNames(opts_, op_.Option);
			// SingleLineArgNames joins all names on one line; otherwise each name gets its own
			// line with the same hint.
			if (opts_.SingleLineArgNames == true)
			{
				sb_.Append("   ").Append(string.Join(", ", names)).AppendLine(valType);
			}
			else
			{
				foreach (var name in names)
				{
					sb_.Append("   ")
					  .Append(name)
					  .AppendLine(valType);
				}
			}

            if (string.IsNullOrEmpty(op_.Option.Description) == false)
            {
                AppendWrapped(sb_, op_.Option.Description, 74, "      ");
            }

            sb_.AppendLine();
        }

        /// <summary>
        /// Greedy word wrap: a word starts a new prefixed line when it would push the line past
        /// maxLen_, so with limit 10, aaaa bbbb cccc becomes aaaa bbbb, then cccc. A word longer
        /// than the limit is never split, and repeated separators give empty words that add extra
        /// spaces.
        /// </summary>
        private static void AppendWrapped(StringBuilder sb_, string text_, int maxLen_, string linePrefix_)
        {
            string[] words = text_.Split(new char[] { ' ', '\t', '\n', '\r' });

            int lineLen = 0;

            sb_.Append(linePrefix_);

            foreach (var word in words)
            {
                if (lineLen > maxLen_ || (lineLen + word.Length) > maxLen_)
                {
                    sb_.AppendLine().Append(linePrefix_);
                    lineLen = 0;
                }

                if (lineLen > 0)
                {
                    sb_.Append(' ').Append(word);
                    lineLen += word.Length + 1;
                }
                else
                {
                    sb_.Append(word);
                    lineLen += word.Length;
                }
            }

            sb_.AppendLine();
        }
    }
}
