/*
 * Removes a configured PCL string from a job's byte buffer. Prepare expands escape names in Value,
 * encodes the result as ASCII and splits it at the first "[value]" marker into a before pattern
 * and an after pattern around a run of digits. FindRemoveRanges then returns the ranges to cut,
 * using the exact pattern when there is no marker and the wildcard patterns otherwise. Prepare
 * must run before any search, because the searches read only the byte arrays it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TALMEVIO.Algorithms;
using TALMEVIO.Logging;
using TALMEVIO.PDL;
using TALMEVIO.Policy.Enforcer.Serialization;

namespace TALMEVIO.Policy.Enforcer.Commands.PCL
{
    public class PCLRemoveCommand : PCLCommand
    {
        public PCLRemoveCommand()
        {
            this.Value = new XmlString();
        }

        public PCLRemoveCommand(string cmd_)
        {
            this.Value = (XmlString)cmd_;
        }

        /// <summary>
        /// The command text as configured; it is never searched directly, only after Prepare
        /// converts it.
        /// </summary>
        public XmlString Value { get; set; }

        /// <summary>
        /// Set by Prepare only when Value has no "[value]" marker; FindRemoveRanges uses its
        /// presence to choose the exact search.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public byte[] FindExactMatch { get; private set; }

        [System.Xml.Serialization.XmlIgnore]
        public byte[] FindBeforeValueWildcard {get; private set;}

        [System.Xml.Serialization.XmlIgnore]
        public byte[] FindAfterValueWildcard { get; private set; }

        public override void Prepare(Dictionary<string, EscapeSequence> escapes_)
        {
            // A count of 2 splits only at the first "[value]", so any later markers stay literal
            // text in the after pattern.
            string[] parts = PolicyCommands.ReplaceEscapeSequences(escapes_, (string)this.Value).Split(new string[] { "[value]" }, 2, StringSplitOptions.None);
            
            if (parts.Length == 1)
            {
                // Encoding.ASCII writes '?' for any character above 0x7F.
                this.FindExactMatch = Encoding.ASCII.GetBytes(parts[0]);
            }
            else
            {
                this.FindBeforeValueWildcard = Encoding.ASCII.GetBytes(parts[0]);
                this.FindAfterValueWildcard = Encoding.ASCII.GetBytes(parts[1]);
            }
        }

        public override string ToString()
        {
            return $"PCL Remove - {this.GetLoggableCommand()}";
        }

        public override string GetLoggableCommand()
        {
            // Shows the escape character 0x1B as "[esc]" so log lines stay readable.
            return this.Value.ToString().Replace("\x1B", "[esc]");
        }

        public override void LogCommandEnforcement()
        {
            Log.Debug($"Removing PCL: {this.GetLoggableCommand()}");
        }

        /// <summary>
        /// Finds ranges of the found PCL string inside of buffer_
        /// </summary>
        /// <param name="buffer_">The search buffer</param>
        /// <returns>List of ranges into the search buffer that can be removed</returns>
        public List<BufferRange> FindRemoveRanges(byte[] buffer_)
        {
            return (this.FindExactMatch != null)
                ? this.FindExactRemoveRanges(buffer_)
                : this.FindValueWildcardRemoveRanges(buffer_);
        }

        public List<BufferRange> FindExactRemoveRanges(byte[] buffer_)
        {
            List<BufferRange> ranges = new List<BufferRange>();

            // Matches do not overlap: a hit at offset 10 with a 4-byte pattern adds the range (10,
            // 4), and the search resumes at 14.
            var search = new BinarySearch(this.FindExactMatch);
            int search_pos = 0;
            while ((search_pos = search.Find(buffer_, search_pos)) != -1)
            {
                ranges.Add(new BufferRange(search_pos, this.FindExactMatch.Length));
                search_pos = search_pos + this.FindExactMatch.Length;
            }

            return ranges;
        }

        public List<BufferRange> FindValueWildcardRemoveRanges(byte[] buffer_)
        {
            List<BufferRange> ranges = new List<BufferRange>();

            var search = new BinarySearch(this.FindBeforeValueWildcard);
            int search_pos = 0;
            while ((search_pos = search.Find(buffer_, search_pos)) != -1)
            {
                int match_start = search_pos;

                // We have found the "before" portion of the numeric value.  
                // Now we need to advance past the numeric portion.
                search_pos += this.FindBeforeValueWildcard.Length;
                // Skips zero or more ASCII digits only; a sign or decimal point ends the value,
                // and a match with no digits at all still counts.
                while (search_pos < buffer_.Length &&
                    buffer_[search_pos] >= (int)'0' &&
                    buffer_[search_pos] <= (int)'9')
                {
                    ++search_pos;
                }

                // Now compare the "after" portion of our match criteria
                bool match = true;
                // On a mismatch, search_pos stays at the mismatching byte, so the next search for
                // the before pattern starts there.
                for (int a = 0;
                    a < this.FindAfterValueWildcard.Length &&
                    search_pos < buffer_.Length;
                    ++a, ++search_pos)
                {
                    if (buffer_[search_pos] != this.FindAfterValueWildcard[a])
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                {
                    // The range spans the before pattern, the digits and the after pattern. For
                    // example, before "X", digits "12" and after "Y" at offset 5 give (5, 4).
                    ranges.Add(new BufferRange(match_start, search_pos - match_start));
                }
            }

            return ranges;
        }

        protected override BaseCommand CloneCommand()
        {
            // Copies the prepared byte arrays so the clone can search without calling Prepare
            // again; only non-empty arrays are copied, and the others stay null.
            PCLRemoveCommand cmd = new PCLRemoveCommand((string)this.Value);
            
            if (this.FindExactMatch != null && this.FindExactMatch.Count() > 0)
            {
                cmd.FindExactMatch = new byte[this.FindExactMatch.Count()];
                Array.Copy(this.FindExactMatch, cmd.FindExactMatch, this.FindExactMatch.Count());
            }
            if (this.FindBeforeValueWildcard != null && this.FindBeforeValueWildcard.Count() > 0)
            {
                cmd.FindBeforeValueWildcard = new byte[this.FindBeforeValueWildcard.Count()];
                Array.Copy(this.FindBeforeValueWildcard, cmd.FindBeforeValueWildcard, this.FindBeforeValueWildcard.Count());
            }
            if (this.FindAfterValueWildcard != null && this.FindAfterValueWildcard.Count() > 0)
            {
                cmd.FindAfterValueWildcard = new byte[this.FindAfterValueWildcard.Count()];
                Array.Copy(this.FindAfterValueWildcard, cmd.FindAfterValueWildcard, this.FindAfterValueWildcard.Count());
            }

            return cmd;
        }
    }
}
