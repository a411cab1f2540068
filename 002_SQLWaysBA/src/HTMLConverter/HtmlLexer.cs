/*
 * A hand-written cursor over the HTML string: NextToken returns one token type per call and leaves
 * its text in Value, switching between content mode and tag mode through the inTag flag. In tag
 * mode it remembers the first name in the tag and whether an '=' was just read, so the next bare
 * word comes back as an Atom rather than a Name. When an opening script, style or title tag ends
 * with '>', rawTextEnd is set and the next call returns everything up to the matching closing tag
 * as one Text token. An unterminated comment, quoted value or raw-text block runs to the end of
 * the input instead of failing.
 */
using System;

namespace HTMLConverter
{
    /// <summary>
    /// Splits HTML into tokens. Outside a tag it gives Text and Comment (comments, doctype and
    /// processing instructions); inside a tag Name, EqualSign, Atom (attribute value), TagEnd or
    /// EmptyTagEnd. The content of script, style and title comes whole as one Text token.
    /// </summary>
    internal class HtmlLexer
    {
        private readonly string html;
        private int pos;
        private bool inTag;
        private bool afterEqualSign;
        private string tagName;
        private bool tagIsOpening;
        private string rawTextEnd;

        public HtmlLexer(string html)
        {
            // Null input is treated as empty, so the first call returns EOF.
            this.html = html ?? string.Empty;
        }

        public string Value { get; private set; }

        public HtmlTokenType NextToken()
        {
            // Cleared first so structural tokens such as TagEnd carry an empty Value.
            Value = string.Empty;
            if (pos >= html.Length)
                return HtmlTokenType.EOF;
            if (rawTextEnd != null)
            {
                // The closing tag is searched case-insensitively; pos stops at its '<', so the
                // next call lexes that tag normally, and with no closing tag the rest of the input
                // is the text.
                int end = html.IndexOf(rawTextEnd, pos, StringComparison.OrdinalIgnoreCase);
                end = end < 0 ? html.Length : end;
                Value = html.Substring(pos, end - pos);
                pos = end;
                rawTextEnd = null;
                return HtmlTokenType.Text;
            }
            return inTag ? NextTagToken() : NextContentToken();
        }

        private HtmlTokenType NextContentToken()
        {
            // "<!--" is tested before "<!" so a comment's Value excludes the dashes; "<!DOCTYPE
            // html>" gives a Comment whose Value is "DOCTYPE html".
            if (StartsWith("<!--"))
                return ReadComment(pos + 4, "-->");
            if (StartsWith("<!") || StartsWith("<?"))
                return ReadComment(pos + 2, ">");
            // A tag needs a letter after "<" or "</", so "a < b" or "<3" stays in the text.
            if (IsTagStart(pos))
            {
                tagIsOpening = html[pos + 1] != '/';
                // Skips "<" or "</" so the next tag token starts at the name.
                pos += tagIsOpening ? 1 : 2;
                inTag = true;
                afterEqualSign = false;
                tagName = null;
                return tagIsOpening ? HtmlTokenType.OpeningTagStart : HtmlTokenType.ClosingTagStart;
            }
            // The first character is taken unconditionally, so a '<' that does not start a tag
            // becomes text; the run then stops at the next tag, comment, doctype or processing
            // instruction.
            int start = pos++;
            while (pos < html.Length && !(html[pos] == '<' && (IsTagStart(pos) || StartsWith("<!") || StartsWith("<?"))))
                pos++;
            Value = html.Substring(start, pos - start);
            return HtmlTokenType.Text;
        }

        private HtmlTokenType NextTagToken()
        {
            // White space between the parts of a tag is skipped, never returned as a token.
            while (pos < html.Length && char.IsWhiteSpace(html[pos]))
                pos++;
            // Input ending inside a tag gives EOF with inTag still set.
            if (pos >= html.Length)
                return HtmlTokenType.EOF;
            char c = html[pos];
            if (c == '>' || StartsWith("/>"))
            {
                pos += c == '>' ? 1 : 2;
                inTag = false;
                // Only an opening tag closed by '>' starts raw text; "<script/>" gives EmptyTagEnd
                // and no raw-text block, and tagName is the first Name read in the tag.
                if (c == '>' && tagIsOpening && (tagName == "script" || tagName == "style" || tagName == "title"))
                    rawTextEnd = "</" + tagName;
                return c == '>' ? HtmlTokenType.TagEnd : HtmlTokenType.EmptyTagEnd;
            }
            if (c == '=')
            {
                pos++;
                afterEqualSign = true;
                return HtmlTokenType.EqualSign;
            }
            if (c == '"' || c == '\'')
            {
                // The value runs to the same quote character and Value excludes both quotes; a
                // missing closing quote takes the rest of the input.
                int end = html.IndexOf(c, pos + 1);
                end = end < 0 ? html.Length : end;
                Value = html.Substring(pos + 1, end - pos - 1);
                pos = Math.Min(end + 1, html.Length);
                afterEqualSign = false;
                return HtmlTokenType.Atom;
            }
            int start = pos;
            // A bare word stops at white space, '>' or '='; '/' stops it only outside an attribute
            // value, so href=/a/b is read whole while in "<br/>" the name stops before "/>".
            while (pos < html.Length && !char.IsWhiteSpace(html[pos]) && html[pos] != '>' && html[pos] != '='
                   && (afterEqualSign || html[pos] != '/'))
                pos++;
            // With '>' and '=' handled above and white space skipped, an empty word here can only
            // be a '/' not followed by '>'.
            if (pos == start)
            {
                // A stray '/' inside a tag.
                pos++;
                return NextTagToken();
            }
            Value = html.Substring(start, pos - start);
            // An unquoted attribute value keeps its case.
            if (afterEqualSign)
            {
                afterEqualSign = false;
                return HtmlTokenType.Atom;
            }
            // Names are lowered, and only the first becomes tagName, so attribute names never
            // replace it.
            Value = Value.ToLowerInvariant();
            if (tagName == null)
                tagName = Value;
            return HtmlTokenType.Name;
        }

        private HtmlTokenType ReadComment(int start, string terminator)
        {
            int end = html.IndexOf(terminator, start, StringComparison.Ordinal);
            end = end < 0 ? html.Length : end;
            Value = html.Substring(start, end - start);
            pos = Math.Min(end + terminator.Length, html.Length);
            return HtmlTokenType.Comment;
        }

        private bool StartsWith(string text)
        {
            // Near the end of the input a shorter remainder does not compare equal, so no bounds
            // check is needed.
            return string.CompareOrdinal(html, pos, text, 0, text.Length) == 0;
        }

        private bool IsTagStart(int at)
        {
            // Index of the first name character, after "<" or "</"; e.g. for "</p" at 0 it is 2.
            int name = at + 1 < html.Length && html[at + 1] == '/' ? at + 2 : at + 1;
            // The bounds check covers "<" or "</" at the very end of the input.
            return html[at] == '<' && name < html.Length && char.IsLetter(html[name]);
        }
    }
}
