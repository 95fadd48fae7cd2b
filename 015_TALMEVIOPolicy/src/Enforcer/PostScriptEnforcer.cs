/*
 * Rewrites a PostScript stream line by line according to policy commands, following the document's
 * structure through its %% comment markers. Prepare sorts the commands into per-section tables,
 * ReadLines splits the raw input into byte lines that keep their terminators, and Enforce decodes
 * each line and lets CheckForSectionChange switch sections and emit end-of-section additions.
 * Enforce then drops, replaces or keeps feature blocks, applies find-and-replace, and writes
 * either the rewritten text or the untouched original bytes. All working state lives in instance
 * fields that Prepare resets, so one instance can serve only one Enforce call at a time.
 */
using TALMEVIO.Logging;
using TALMEVIO.Policy.Enforcer.Commands;
using TALMEVIO.Policy.Enforcer.Commands.PS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TALMEVIO.Policy.Enforcer
{
    /// <summary>
    /// Supports enforcement commands for a post script file that has already be run through the PJLEnforcer
    /// <br></br>
    /// </summary>
    /// <remarks>Program the <c>PJLEnforcer.EnforcePostPJL</c> function to create an instance of this class and call
    /// it's <c>Enforce</c> method.</remarks>
    public class PostScriptEnforcer : PJLCapableEnforcer
    {
        /// <summary>
        /// Feature names to drop, per section, stored upper-cased; Enforce upper-cases the feature
        /// type it finds before looking it up here, so the match ignores case.
        /// </summary>
        Dictionary<PostScriptSection, HashSet<string>> _featuresToRemove;
        /// <summary>
        /// Keyed by feature name across every section, and the last PSSetFeature for a name wins;
        /// Enforce uses it to replace an existing block in any section, and AddPendingFeatures uses
        /// it to write blocks the file lacks.
        /// </summary>
        Dictionary<string, PSSetFeature> _featuresToAddOrReplace;

        /// <summary>
        /// Names of features to set, per section; they are copied into _currentPendingFeatures at
        /// the setup marker, and whatever the file does not already contain is appended at the
        /// matching end marker.
        /// </summary>
        Dictionary<PostScriptSection, HashSet<string>> _pendingFeatures;

        /// <summary>
        /// Find-and-replace pairs per section; entries under PostScriptSection.All are merged in by
        /// PrepareFindAndReplace.
        /// </summary>
        Dictionary<PostScriptSection, Dictionary<string, string>> _findAndReplace;

        /// <summary>
        /// Lines to insert per section; entries with AddToEnd are written just before the section's
        /// end marker, and the others right after the line that opens the section.
        /// </summary>
        Dictionary<PostScriptSection, List<PSAddCommand>> _commandsToAdd;

        /// <summary>
        /// Working sets for the section being read, rebuilt at section changes; a null value means
        /// nothing applies.
        /// </summary>
        Dictionary<string, string> _currentFindAndReplace;
        HashSet<string> _currentPendingFeatures;
        HashSet<string> _currentRemoveFeatures;

        /// <summary>
        /// Set once the prolog defines /featurebegin or /featurecleanup; if the prolog lacks them,
        /// AddPendingFeatures substitutes inline text for those names in the wrappers.
        /// </summary>
        bool _hasFeatureBegin;
        bool _hasFeatureCleanup;

        /// <summary>
        /// _previousSection lets %%XRXend return to the section that was open before %%XRXbegin.
        /// </summary>
        PostScriptSection _previousSection;
        PostScriptSection _section;
        /// <summary>
        /// A section change deferred to the next line, used for page content, which has no marker
        /// of its own.
        /// </summary>
        PostScriptSection _nextSection;

        /// <summary>
        /// Reused by ReadLines for every line; each line is handed out as a fresh array copy.
        /// </summary>
        readonly List<byte> _byteBuffer = new List<byte>(1024);

        /// <summary>
        /// True while the lines of a removed or replaced feature are being skipped, until
        /// %%EndFeature is seen.
        /// </summary>
        bool _ignoringFeature;
        string _line;
        string _trimmed;
        private readonly Encoding _encoding;

        /// <summary>
        /// Constructor
        /// </summary>
        public PostScriptEnforcer()
        {
            // See discussion on this guy here
            // https://stackoverflow.com/questions/50858209/system-notsupportedexception-no-data-is-available-for-encoding-1252
            // Need to use code page 437 instead of 1252, was getting an exception on some machines when creating the encoding 
            // with the default constructor
            try
            {
                // Code page 437 is a single-byte encoding, so each input byte decodes to exactly
                // one character and the per-line string lengths follow the byte counts.
                _encoding = Encoding.GetEncoding(437);
            }
            catch (Exception)
            {
                // Unchanged lines are still written from their original bytes, so this fallback
                // only affects lines that are rewritten or generated.
                _encoding = Encoding.ASCII;
            }
        }
        /// <summary>
        /// Resets every field, so the same instance can be reused for another Enforce call, and
        /// then routes each command by its concrete type into the section tables.
        /// </summary>
        private void Prepare(IEnumerable<BaseCommand> commands)
        {
            _featuresToRemove = new Dictionary<PostScriptSection, HashSet<string>>();
            _featuresToAddOrReplace = new Dictionary<string, PSSetFeature>();
            _pendingFeatures = new Dictionary<PostScriptSection, HashSet<string>>();
            _findAndReplace = new Dictionary<PostScriptSection, Dictionary<string, string>>();
            _commandsToAdd = new Dictionary<PostScriptSection, List<PSAddCommand>>();

            _currentFindAndReplace = null;
            _currentRemoveFeatures = null;
            _currentPendingFeatures = null;
            _hasFeatureBegin = false;
            _hasFeatureCleanup = false;

            _previousSection = PostScriptSection.Header;
            _section = PostScriptSection.Header;
            _nextSection = PostScriptSection.None;
            _ignoringFeature = false;

            var ct = new CommandTypeSwitch()
                .Case<PSRemoveFeature>(cmd =>
                {
                    HashSet<string> sectionFeatures;
                    if (!_featuresToRemove.TryGetValue(cmd.Section, out sectionFeatures))
                    {
                        sectionFeatures = new HashSet<string>();
                        _featuresToRemove[cmd.Section] = sectionFeatures;
                    }

                    // Upper-cased here to match the upper-cased lookup in Enforce.
                    sectionFeatures.Add(cmd.Feature.ToString().ToUpperInvariant());
                })
                .Case<PSSetFeature>(cmd =>
                {
                    HashSet<string> sectionFeatures;
                    if (!_pendingFeatures.TryGetValue(cmd.Section, out sectionFeatures))
                    {
                        sectionFeatures = new HashSet<string>();
                        _pendingFeatures[cmd.Section] = sectionFeatures;
                    }
                    // Kept with its original case; the lookup in Enforce is an exact,
                    // case-sensitive match.
                    sectionFeatures.Add(cmd.Feature);
                    _featuresToAddOrReplace[cmd.Feature] = cmd;
                })
                .Case<PSFindAndReplace>(cmd =>
                {
                    if (!_findAndReplace.TryGetValue(cmd.Section, out var sectionFandR))
                    {
                        sectionFandR = new Dictionary<string, string>();
                        _findAndReplace[cmd.Section] = sectionFandR;
                    }
                    // A repeated Find string in the same section keeps only its last Replace
                    // value.
                    sectionFandR[cmd.Find] = cmd.Replace;
                })
                .Case<PSAddCommand>(cmd =>
                {
                    if (!_commandsToAdd.TryGetValue(cmd.Section, out var sectionCommands))
                    {
                        sectionCommands = new List<PSAddCommand>();
                        _commandsToAdd[cmd.Section] = sectionCommands;
                    }

                    sectionCommands.Add(cmd);
                })
                ;

            foreach(var command in commands)
            {
                command.LogCommandEnforcement();
                ct.Switch(command);
            }

            // registers find/and-replace for the first section
            PrepareFindAndReplace(PostScriptSection.Header);
        }

        // This method just reads lines of uknown types from the streadm
        // and attempts to leave them un-touched as far as it can.
        // 
        // The encoding of PS files really is a problem in that they can
        // contain binary data that is in no way compatible with any ASCII 
        // encodings.
        // 
        // For example, encoding a 0x93 value with a windows-1252 encoding
        // will convert it into a 4 byte character sequence (beyond the control 
        // characters range).
        // 
        // Additionally, ASCII encodings are possibly not compatible with
        // the commands we want to enforce, for example, parentheses 
        // will be taken literally with an ASCII encoding, even though they
        // mean something special in a PDL context.
        //
        // That's why we try to keep the encoding untouched where we can.
        private IEnumerable<byte[]> ReadLines(Stream fs)
        {
            // Yields each line with its terminator, which is LF, CRLF or a lone CR; for example,
            // the bytes "a\rb\n" give "a\r" and then "b\n". The iteration is lazy, driven by the
            // foreach in Enforce.
            _byteBuffer.Clear();
            int byteRead;
            while((byteRead = fs.ReadByte()) != -1)
            {
                _byteBuffer.Add((byte)byteRead);
                switch(byteRead)
                {
                    case (byte)'\n':
                        // ToArray copies the bytes, so clearing the shared buffer does not alter
                        // the array already handed out.
                        yield return _byteBuffer.ToArray();
                        _byteBuffer.Clear();
                        break;

                    case (byte)'\r': // See if CR/LF or just CR
                        // Reads one byte ahead to tell CRLF apart from a lone CR; any byte read
                        // that is not a line feed becomes the first byte of the next line.
                        byteRead = fs.ReadByte();
                        if(byteRead == '\n')
                        {
                            _byteBuffer.Add((byte)byteRead);
                            yield return _byteBuffer.ToArray();
                            _byteBuffer.Clear();
                        }
                        else
                        {
                            // If we have something other than a line feed, just write to the output.
                            // This is the first indication that this is a generic line terminator
                            yield return _byteBuffer.ToArray();
                            // Start over, the next byte might be more carriage returns.
                            _byteBuffer.Clear();
                            // At end of stream, the -1 is not stored, and the next ReadByte in the
                            // while condition ends the loop.
                            if (byteRead != -1)
                            {
                                _byteBuffer.Add((byte)byteRead);
                            }
                        }
                        break;
                }
            }

            // send any final data that doesn't end with a line terminator
            if (_byteBuffer.Count > 0)
            {
                // The last line is yielded even when it has no terminator.
                yield return _byteBuffer.ToArray();
            }
        }

        /// <summary>
        /// Copies the terminator of the current input line onto generated lines, so inserted text
        /// matches the file's line-ending style; a final line without any terminator gets "\n".
        /// </summary>
        private string GetLineTerminator()
        {
            if(_line.EndsWith("\r\n"))
            {
                return "\r\n";
            }

            if(_line.EndsWith("\r"))
            {
                return "\r";
            }

            return "\n";
        }

        /// <summary>
        /// For example, "showpage" read while the current line ends in CRLF becomes "showpage\r\n";
        /// text that already ends in CR or LF is left as it is.
        /// </summary>
        private string GetLineTerminatedString(string str)
        {
            if(!str.EndsWith("\n") && !str.EndsWith("\r"))
            {
                return str + GetLineTerminator();
            }

            return str;
        }

        private void WriteLineTerminatedString(Stream outStream, string str)
        {
            string s = GetLineTerminatedString(str);
            // Encoded with the same code page used to decode the input lines.
            byte[] b = _encoding.GetBytes(s);
            outStream.Write(b, 0, b.Length);
        }

        void ChangeSection(PostScriptSection section)
        {
            _previousSection = _section;
            _section = section;
        }

        /// <summary>
        /// Writes every Header addition, whatever its AddToEnd flag says, just before the
        /// %%EndComments line.
        /// </summary>
        void AddHeaderCommands(Stream outStream)
        {
            if(!_commandsToAdd.TryGetValue(PostScriptSection.Header, out var headerCommands))
            {
                return;
            }

            if(headerCommands == null)
            {
                return;
            }

            foreach (var command in headerCommands)
            {
                WriteLineTerminatedString(outStream, (string)command.Command);
            }
        }

        /// <summary>
        /// Runs before the current line is written, so any end-of-section text lands ahead of the
        /// end marker. Returns true only when a section starts, which tells Enforce to write that
        /// section's start additions after the marker line and reload find-and-replace.
        /// </summary>
        bool CheckForSectionChange(Stream outStream)
        {
            switch (_trimmed)
            {
                case "%%EndComments":
                    if(_section == PostScriptSection.Header)
                    {
                        AddHeaderCommands(outStream);
                    }
                    return false;

                case "%%BeginDefaults":
                    ChangeSection(PostScriptSection.Defaults);
                    return true;

                case "%%EndDefaults":
                    AddEndOfSectionCommands(PostScriptSection.Defaults, outStream);
                    return false;

                case "%%BeginProlog":
                    ChangeSection(PostScriptSection.ProcedureDefinitions);
                    return true;

                case "%%EndProlog":
                    AddEndOfSectionCommands(PostScriptSection.ProcedureDefinitions, outStream);
                    return false;

                case "%%BeginSetup":
                    // Only the two setup markers load the pending and remove sets; those sets stay
                    // in force through later sections until the next setup marker.
                    PreparePendingFeatures(PostScriptSection.DocumentSetup);
                    PrepareRemoveFeatures(PostScriptSection.DocumentSetup);
                    ChangeSection(PostScriptSection.DocumentSetup);
                    return true;

                case "%%EndSetup":
                    // Features that were requested but not found in the setup block are written
                    // before its closing marker.
                    AddPendingFeatures(outStream);
                    AddEndOfSectionCommands(PostScriptSection.DocumentSetup, outStream);
                    return false;

                case "%%BeginPageSetup":
                    PreparePendingFeatures(PostScriptSection.PageSetup);
                    PrepareRemoveFeatures(PostScriptSection.PageSetup);
                    ChangeSection(PostScriptSection.PageSetup);
                    return true;

                case "%%EndPageSetup":
                    AddPendingFeatures(outStream);
                    AddEndOfSectionCommands(PostScriptSection.PageSetup, outStream);
                    // Page content has no opening marker, so the switch is deferred until Enforce
                    // reads the next line.
                    _nextSection = PostScriptSection.PageContent;
                    return false;

                case "%%PageTrailer":
                    ChangeSection(PostScriptSection.PageTrailer);
                    return true;

                case "%%Trailer":
                    ChangeSection(PostScriptSection.DocumentTrailer);
                    return true;

                case "%%XRXbegin":
                    ChangeSection(PostScriptSection.XeroxHeader);
                    return true;

                case "%%XRXend":
                    AddEndOfSectionCommands(PostScriptSection.XeroxHeader, outStream);
                    // Restores the prior section without calling ChangeSection, so
                    // _previousSection keeps its value; find-and-replace is reloaded here because
                    // this case returns false.
                    _section = _previousSection;
                    PrepareFindAndReplace(_previousSection);
                    return false;

                case "%%EndFeature":
                    // The %%EndFeature line itself is still written, which closes the block a
                    // replacement opened with its own begin line and content.
                    _ignoringFeature = false;
                    return false;

                default:
                    // Page markers carry arguments, for example "%%Page: 1 1", so they are matched
                    // by prefix rather than by a case label.
                    if (_trimmed.StartsWith("%%Page:"))
                    {
                        ChangeSection(PostScriptSection.PageHeader);
                        return true;
                    }
                    break;
            }

            return false;
        }


        void PrepareRemoveFeatures(PostScriptSection section)
        {
            if (_featuresToRemove.TryGetValue(section, out var featuresToRemove) && featuresToRemove != null)
            {
                // The set is copied, so changes during the section never touch the stored table.
                _currentRemoveFeatures = new HashSet<string>(featuresToRemove);
            }
            else
            {
                _currentRemoveFeatures = null;
            }
        }

        void PreparePendingFeatures(PostScriptSection section)
        {
            if (_pendingFeatures.TryGetValue(section, out var pendingFeatures) && pendingFeatures != null)
            {
                // The set is copied, because Enforce removes the features it finds and that must
                // not touch the stored table.
                _currentPendingFeatures = new HashSet<string>(pendingFeatures);
            }
            else
            {
                _currentPendingFeatures = null;
            }
        }

        void PrepareFindAndReplace(PostScriptSection section)
        {
            // Leaves the current rules null when this section has none of its own.
            _findAndReplace.TryGetValue(section, out _currentFindAndReplace);

            // add the all column commands
            _findAndReplace.TryGetValue(PostScriptSection.All, out var anywhereCommands);

            // Section entries win over All entries with the same key; for example, Header {A→B}
            // merged with All {A→C, D→E} gives {A→B, D→E}. When the section has its own
            // dictionary, the merge writes into that stored dictionary itself.
            if (anywhereCommands != null)
            {
                if (_currentFindAndReplace != null)
                {
                    foreach (var cmd in anywhereCommands)
                    {
                        if (!_currentFindAndReplace.ContainsKey(cmd.Key))
                        {
                            _currentFindAndReplace[cmd.Key] = cmd.Value;
                        }
                    }
                }
                else
                {
                    _currentFindAndReplace = new Dictionary<string, string>(anywhereCommands);
                }
            }
        }

        void AddEndOfSectionCommands(PostScriptSection section, Stream outStream)
        {
            if(!_commandsToAdd.TryGetValue(section, out var sectionCommands))
            {
                return;
            }
            if (sectionCommands == null)
            {
                return;
            }

            foreach(var command in sectionCommands.Where(cmd => cmd.AddToEnd))
            {
                WriteLineTerminatedString(outStream, (string)command.Command);
            }
        }

        /// <summary>
        /// Writes each still-pending feature as a complete block: an optional WrapperBefore, the
        /// begin line, the content or an empty line, %%EndFeature, and an optional WrapperAfter.
        /// </summary>
        void AddPendingFeatures(Stream outStream)
        {
            if(_currentPendingFeatures == null)
            {
                return;
            }

            foreach(string featureName in _currentPendingFeatures)
            {
                if(_featuresToAddOrReplace.TryGetValue(featureName, out var feature) && feature != null)
                {
                    if(!string.IsNullOrEmpty(feature.WrapperBefore))
                    {
                        string wrapperBefore = feature.WrapperBefore;
                        if (!_hasFeatureBegin)
                        {
                            if (wrapperBefore.Contains("featurebegin"))
                            {
                                // Without a /featurebegin in the prolog, the name is swapped for
                                // "[" so the wrapper does not depend on the missing procedure.
                                wrapperBefore = wrapperBefore.Replace("featurebegin", "[");
                            }
                        }

                        WriteLineTerminatedString(outStream, wrapperBefore);
                    }

                    WriteLineTerminatedString(outStream, feature.GetBeginFeatureLine());
                    if(!string.IsNullOrEmpty(feature.Content))
                    {
                        WriteLineTerminatedString(outStream, feature.Content);
                    }
                    else
                    {
                        // An empty string still gets a line terminator, so the block keeps a
                        // content line.
                        WriteLineTerminatedString(outStream, "");
                    }

                    WriteLineTerminatedString(outStream, "%%EndFeature");

                    if(!string.IsNullOrEmpty(feature.WrapperAfter))
                    {
                        string wrapperAfter = feature.WrapperAfter;
                        if (!_hasFeatureCleanup)
                        {
                            if (wrapperAfter.Contains("featurecleanup"))
                            {
                                // Without a /featurecleanup in the prolog, the name is swapped for
                                // inline text so the wrapper does not depend on the missing
                                // procedure.
                                wrapperAfter = wrapperAfter.Replace("featurecleanup", " stopped cleartomark");
                            }
                        }

                        WriteLineTerminatedString(outStream, wrapperAfter);
                    }
                }
            }
        }

        /// <inheritdoc />
        public override void EnforcePostPJL(FileStream inStream, FileStream outStream, List<BaseCommand> commands)
        {
            // The file streams are passed straight through to Enforce.
            Enforce(inStream, outStream, commands);
        }

        /// <summary>
        /// Performs the enforcement commands against the PS file.
        /// </summary>
        /// <param name="inStream">Input data stream (the input PS file)</param>
        /// <param name="outStream">Output data stream (the output PS file with the enforcement commands applied)</param>
        /// <param name="commands">List of commands that will perform enforcement operations</param>
        public void Enforce(Stream inStream, Stream outStream, List<BaseCommand> commands)
        {
            // If we got no commands, there's nothing to do so copy input to output and get out.
            if (commands.Count == 0)
            {
                // Copies from the current stream position, without any parsing.
                inStream.CopyTo(outStream);
                return;
            }

            // start out by organizing the commands we have.
            Prepare(commands);

            foreach (byte[] lineBytes in ReadLines(inStream))
            {
                string lineStr = _encoding.GetString(lineBytes);
                _line = lineStr;
                _trimmed = _line.Trim();

                bool commandsChanged;
                bool flushCommandsAfter;
                // Applies a deferred change; flushCommandsAfter makes the new section's start
                // additions go before this line, because no marker line exists to follow.
                if (_nextSection != PostScriptSection.None)
                {
                    ChangeSection(_nextSection);
                    _nextSection = PostScriptSection.None;

                    commandsChanged = true;
                    flushCommandsAfter = true;
                }
                else
                {
                    commandsChanged = flushCommandsAfter = false;
                }

                if (_section == PostScriptSection.ProcedureDefinitions)
                {
                    // Only prolog lines are scanned, and once a flag is set it stays set.
                    _hasFeatureBegin = _hasFeatureBegin || _line.Contains("/featurebegin");
                    _hasFeatureCleanup = _hasFeatureCleanup || _line.Contains("/featurecleanup");
                }

                // Combined with OR, so a deferred change is not lost when the current line is not
                // a marker.
                commandsChanged = CheckForSectionChange(outStream) || commandsChanged;

                // While a feature is being skipped, the line is dropped with no output at all.
                if (!_ignoringFeature)
                {
                    var featureType = PSCommand.GetBeginFeatureType(_trimmed);

                    if (featureType != null)
                    {
                        // A feature the file already has is no longer pending, so
                        // AddPendingFeatures will not write it a second time.
                        _currentPendingFeatures?.Remove(featureType);

                        if (_currentRemoveFeatures != null)
                        {
                            if (_currentRemoveFeatures.Contains(featureType.ToUpperInvariant()))
                            {
                                // The begin line itself still passes through below; only the lines
                                // after it are dropped, up to %%EndFeature.
                                _ignoringFeature = true;
                            }
                        }

                        // Replacement ignores the section, because _featuresToAddOrReplace is not
                        // keyed by section.
                        if (_featuresToAddOrReplace.TryGetValue(featureType, out var pageFeature))
                        {
                            if (pageFeature != null)
                            {
                                _ignoringFeature = true;
                                WriteLineTerminatedString(outStream, pageFeature.GetBeginFeatureLine());
                                if (!string.IsNullOrEmpty(pageFeature.Content))
                                {
                                    WriteLineTerminatedString(outStream, pageFeature.Content);
                                }
                                else
                                {
                                    WriteLineTerminatedString(outStream, "");
                                }

                                // The original begin line is not written, and find-and-replace and
                                // start additions are skipped for it.
                                continue;
                            }
                        }
                    }

                    if (_currentFindAndReplace != null)
                    {
                        foreach (var cmd in _currentFindAndReplace)
                        {
                            // Replacements run in the dictionary's enumeration order, each on the
                            // result of the one before, so one pair's output can be changed again
                            // by a later pair.
                            _line = _line.Replace(cmd.Key, cmd.Value);
                        }
                    }

                    _commandsToAdd.TryGetValue(_section, out var sectionCommands);
                    if(flushCommandsAfter && sectionCommands != null)
                    {
                        foreach (var command in sectionCommands.Where(cmd => !cmd.AddToEnd))
                        {
                            WriteLineTerminatedString(outStream, (string)command.Command);
                        }
                    }

                    // Unchanged lines are written from their original bytes, so any bytes the code
                    // page would not round-trip are kept exactly.
                    if(_line != lineStr)
                    {
                        WriteLineTerminatedString(outStream, _line);
                    }
                    else
                    {
                        outStream.Write(lineBytes, 0, lineBytes.Length);
                    }

                    // Start additions follow the marker line. The reload means the new section's
                    // rules apply only from the next line, so the marker line, or the first line
                    // after a deferred change, still uses the previous section's rules.
                    if (commandsChanged)
                    {
                        if(!flushCommandsAfter && sectionCommands != null)
                        { 
                            foreach (var command in sectionCommands.Where(cmd => !cmd.AddToEnd))
                            {
                                WriteLineTerminatedString(outStream, (string)command.Command);
                            }
                        }

                        PrepareFindAndReplace(_section);
                    }

                }
            }
        }
    }
}
