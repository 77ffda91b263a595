/*
 * Shrinks JavaScript in one left-to-right pass. Minify skips comments and whitespace, remembering
 * only whether a gap held a line break or just spaces. At the next token it decides whether that
 * gap must survive as a newline, a single space or nothing. String, template and
 * regular-expression literals go to CopyLiteral and are copied unchanged. The three character
 * tests decide which neighbouring characters need a gap kept between them.
 */
using System.Text;

namespace Beltetor.Scriptagility
{

    ///-----------------------------------------------------------------------------
    /// <summary>
    ///     Minifies JavaScript: removes comments, and the whitespace and line breaks
    ///     that separate no tokens. String and regular-expression literals stay as they are.
    /// </summary>
    ///-----------------------------------------------------------------------------
    public class JsMin
    {

        #region "Public Methods"

        public string Minify(string input)
        {
            StringBuilder sb = new StringBuilder();
            // Pending gap since the last emitted character. space is set by spaces, tabs or a
            // block comment on one line. newline is set by a line break or a block comment
            // spanning lines. Both are cleared once the next token is written.
            bool space = false;
            bool newline = false;
            int i = 0;

            while (i < input.Length)
            {
                char c = input[i];
                char next = i + 1 < input.Length ? input[i + 1] : '\0';

                // A line comment is skipped up to its line break but not past it, so that break
                // still sets newline on the next pass.
                if (c == '/' && next == '/')
                {
                    while (i < input.Length && input[i] != '\n') i++;
                    continue;
                }

                if (c == '/' && next == '*')
                {
                    int end = input.IndexOf("*/", i + 2);
                    // An unclosed block comment runs to the end of input; i then passes the length
                    // and the loop stops.
                    if (end < 0) end = input.Length;
                    if (input.IndexOf('\n', i, end - i) >= 0) newline = true; else space = true;
                    i = end + 2;
                    continue;
                }

                if (char.IsWhiteSpace(c))
                {
                    if (c == '\n' || c == '\r') newline = true; else space = true;
                    i++;
                    continue;
                }

                char last = sb.Length > 0 ? sb[sb.Length - 1] : '\0';
                if (newline && EndsStatement(last) && StartsStatement(c))
                {
                    sb.Append('\n');
                }
                else if ((space || newline) && ((IsWordChar(last) && IsWordChar(c)) || (c == last && "+-/".IndexOf(c) >= 0)))
                {
                    // One space keeps two words apart and stops "a + +b" fusing into "a++b"; the
                    // same holds for "- -".
                    sb.Append(' ');
                }
                space = false;
                newline = false;

                // A slash at the start of input or after one of these operators begins a regular
                // expression. After a word character or ')' it is a division and is copied as a
                // single character.
                if (c == '\'' || c == '"' || c == '`' || (c == '/' && (last == '\0' || "(,=:[!&|?+-~*/{};".IndexOf(last) >= 0)))
                {
                    i = CopyLiteral(input, i, sb);
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }

            return sb.ToString();
        }

        #endregion

        #region "Private Methods"

        ///-----------------------------------------------------------------------------
        /// <summary>
        ///     Copies a string, template or regular-expression literal as it is.
        /// </summary>
        /// <returns>The index after the literal.</returns>
        ///-----------------------------------------------------------------------------
        private static int CopyLiteral(string input, int start, StringBuilder sb)
        {
            char quote = input[start];
            bool inClass = false;
            sb.Append(quote);
            int i = start + 1;

            while (i < input.Length)
            {
                char c = input[i++];
                sb.Append(c);
                // An escaped character is copied together with its backslash, so an escaped quote
                // or slash never ends the literal.
                if (c == '\\' && i < input.Length)
                {
                    sb.Append(input[i++]);
                }
                else if (quote == '/' && (c == '[' || c == ']'))
                {
                    // Inside a regex character class a slash does not close the pattern, as in
                    // /[/] +\/ x/g.
                    inClass = c == '[';
                }
                else if (c == quote && !inClass)
                {
                    break;
                }
            }

            // An unclosed literal is copied to the end of input, and the returned index then
            // equals the input length.
            return i;
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '\\' || c > 126;
        }

        private static bool EndsStatement(char c)
        {
            return IsWordChar(c) || ")]}\"'`+-/".IndexOf(c) >= 0;
        }

        private static bool StartsStatement(char c)
        {
            return IsWordChar(c) || "([{\"'`+-!~/".IndexOf(c) >= 0;
        }

        #endregion

    }

}
