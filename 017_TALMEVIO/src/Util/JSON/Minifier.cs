using System;
using System.Text;

namespace TALMEVIO.Util.JSON
{
    public class Minifier
    {
        public bool ShouldKeepWhitespace { get; set; }

        public Minifier()
        {
            ShouldKeepWhitespace = false;
        }

        /// <summary>
        /// This isn't really meant to allow for as much whitespace removal as possible, it's just meant to allow for minimal-ish
        /// json and comment removal
        /// </summary>
        public string Minify(string json_)
        {
            var sb = new StringBuilder();

            var last_character = '\0';
            var character = '\0';
            var next_character = '\0';

            // it's messy, it works...
            var append = false;
            var in_string = false;
            var in_escape = false;
            var in_multi_line = false;
            var in_single_line = false;

            for (var i = 0; i < json_.Length; i++)
            {
                append = true;

                // The previous character is taken from the raw input, not from the output, so it
                // can be a character that was skipped.
                last_character = i == 0 ? '\0' : json_[i - 1];
                character = json_[i];
                next_character = (i + 1) >= json_.Length ? '\0' : json_[i + 1];

                // if we're in a single line comment, then check for an end to it and otherwise deal only with that
                if (in_single_line == true)
                {
                    // check for end of single-line comment
                    if ((character == '\n') || (character == '\r'))
                    {
                        in_single_line = false;

						// only append these if we want to keep whitespace, otherwise we'll join everything together onto a single line which could be bad!
						append = ShouldKeepWhitespace;
                    }
                    else
                    {
                        append = false;
                    }
                }

                // if we're in a multi-line comment, then check for an end to it and otherwise deal only with that
                else if (in_multi_line == true)
                {
                    append = false;

                    // check for end of multi-line comment
                    if ((character == '/') && (last_character == '*'))
                    {
                        in_multi_line = false;
                    }
                }

                // if we're in a quoute (as in a json string), then check that we're escaping correctly and handle the fact that we're in a string all by itself
                else if (in_string == true)
                {
                    // check for end of string
                    if (in_escape == true)
                    {
                        in_escape = false;
                    }
                    else if (character == '\\')
                    {
                        in_escape = true;
                    }
                    else if (character == '"')
                    {
                        // yup end of string
                        in_string = false;
                    }
                }

                // if we're in a string from the start, mark that we are
                else if (character == '"')
                {
                    // Once a quote is seen, everything up to the closing quote is copied,
                    // including whitespace and "//", which are not comments inside strings.
                    in_string = true;
                }

                // if there's whitespace, ignore it
                else if (char.IsWhiteSpace(character))
                {
                    // Whitespace outside strings is dropped unless ShouldKeepWhitespace is set.
                    append = ShouldKeepWhitespace;
                }

                // start of // comment
                else if ((character == '/') && (next_character == '/'))
                {
                    in_single_line = true;
                    // The second character of the comment marker is skipped so it is not appended
                    // or read again as the start of a comment.
                    i++;
                    append = false;
                }

                // start of /* comment
                else if ((character == '/') && (next_character == '*'))
                {
                    in_multi_line = true;
                    i++;
                    append = false;
                }

                // append only valid data (excludes comments and whitespace)
                if (append == true)
                {
                    sb.Append(character);
                }
            }

            return sb.ToString();
        }
    }
}
