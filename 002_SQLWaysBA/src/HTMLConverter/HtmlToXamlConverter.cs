/*
 * Streams tokens from HtmlLexer straight into an XmlWriter, with no document tree in between. The
 * nested Converter reads each tag to its end, keeping only its first Name, and holds the state
 * that drives output: the formats opened by b/strong, i/em and u, the span elements actually open
 * in the current Paragraph, a counter stack for ol and ul, and flags for an open paragraph, a
 * heading and skipped script, style or title text. Paragraphs open when text, a line break or a
 * list item needs one and close at every block tag and at the end. Before each text run or line
 * break the open spans are made to match the formats, so badly nested HTML still gives well-nested
 * XAML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace HTMLConverter
{
    /// <summary>
    /// Turns HTML into a XAML Section (or FlowDocument) of Paragraphs holding Runs, LineBreaks
    /// and Bold / Italic / Underline spans. Attributes, tables and images are not carried over.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        /// <summary>
        /// Every element is written in this namespace; XmlWriter declares it on the root and reuses
        /// it for the children.
        /// </summary>
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>
        /// Looked up with the name lowered, so "&amp;AMP;" also gives "&amp;"; names missing here
        /// stay as written.
        /// </summary>
        private static readonly Dictionary<string, string> Entities = new Dictionary<string, string>
        {
            { "amp", "&" }, { "lt", "<" }, { "gt", ">" }, { "quot", "\"" }, { "apos", "'" },
            { "nbsp", "\u00A0" }, { "copy", "\u00A9" }, { "reg", "\u00AE" }, { "trade", "\u2122" },
            { "mdash", "\u2014" }, { "ndash", "\u2013" }, { "hellip", "\u2026" }, { "bull", "\u2022" },
            { "lsquo", "\u2018" }, { "rsquo", "\u2019" }, { "ldquo", "\u201C" }, { "rdquo", "\u201D" },
            { "laquo", "\u00AB" }, { "raquo", "\u00BB" }, { "sect", "\u00A7" }, { "middot", "\u00B7" },
            { "deg", "\u00B0" }, { "euro", "\u20AC" },
        };

        /// <summary>
        /// Group 1 holds what lies between '&amp;' and ';': decimal digits after '#', hex digits
        /// after "#x", or letters; an entity without ';' is not matched.
        /// </summary>
        private static readonly Regex EntityPattern = new Regex("&(#[0-9]+|#[xX][0-9a-fA-F]+|[a-zA-Z]+);");

        /// <summary>
        /// These tags only end the current paragraph (and set heading or list state); they add no
        /// element of their own.
        /// </summary>
        private static readonly HashSet<string> BlockTags = new HashSet<string>
        {
            "p", "div", "li", "ul", "ol", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "table", "tr", "hr", "pre", "body"
        };

        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var output = new StringWriter(CultureInfo.InvariantCulture);
            // Disposing the writer flushes it into the StringWriter before ToString; with no
            // declaration the result is just the root element.
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new Converter(writer).Convert(new HtmlLexer(htmlString), asFlowDocument ? "FlowDocument" : "Section");
            }
            return output.ToString();
        }

        private class Converter
        {
            private readonly XmlWriter writer;
            /// <summary>
            /// Formats in the order their tags opened; openSpans mirrors the span elements actually
            /// written in the open paragraph.
            /// </summary>
            private readonly List<string> formats = new List<string>();
            private readonly List<string> openSpans = new List<string>();
            /// <summary>
            /// One entry per open list: the next number for ol (starting at 1), 0 for ul.
            /// </summary>
            private readonly Stack<int> lists = new Stack<int>();
            private bool paragraphOpen;
            private bool heading;
            private bool skipping;
            /// <summary>
            /// Starts true so white space at the start of the document is dropped.
            /// </summary>
            private bool lastWasSpace = true;

            public Converter(XmlWriter writer)
            {
                this.writer = writer;
            }

            public void Convert(HtmlLexer lexer, string root)
            {
                writer.WriteStartElement(root, XamlNamespace);
                for (var token = lexer.NextToken(); token != HtmlTokenType.EOF; token = lexer.NextToken())
                {
                    // Comment tokens fall through to the continue below and are dropped.
                    if (token == HtmlTokenType.Text && !skipping)
                        WriteText(DecodeEntities(lexer.Value));
                    if (token != HtmlTokenType.OpeningTagStart && token != HtmlTokenType.ClosingTagStart)
                        continue;
                    bool opening = token == HtmlTokenType.OpeningTagStart;
                    string name = null;
                    // Attribute names and values are read and thrown away; only the tag's first
                    // Name is kept.
                    while ((token = lexer.NextToken()) != HtmlTokenType.TagEnd && token != HtmlTokenType.EmptyTagEnd && token != HtmlTokenType.EOF)
                    {
                        if (name == null && token == HtmlTokenType.Name)
                            name = lexer.Value;
                    }
                    if (opening)
                        StartTag(name, token == HtmlTokenType.EmptyTagEnd);
                    else
                        EndTag(name);
                }
                // Closes a trailing paragraph and its spans before the root element ends.
                CloseParagraph();
                writer.WriteEndElement();
            }

            private void StartTag(string name, bool empty)
            {
                string format = FormatOf(name);
                // A self-closing format tag such as <b/> adds no format and matches none of the
                // branches below.
                if (format != null && !empty)
                    formats.Add(format);
                else if (name == "br")
                {
                    // A line break opens a paragraph if needed and sits inside the formats in
                    // force; setting lastWasSpace drops white space right after it.
                    OpenParagraph();
                    SyncSpans();
                    writer.WriteStartElement("LineBreak", XamlNamespace);
                    writer.WriteEndElement();
                    lastWasSpace = true;
                }
                else if (name == "script" || name == "style" || name == "title")
                    skipping = !empty;
                else if (BlockTags.Contains(name))
                {
                    CloseParagraph();
                    // True only for h1 to h6 among the block tags ("hr" fails the digit test);
                    // OpenParagraph reads it, so paragraphs opened before the next block tag are
                    // bold.
                    heading = name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]);
                    if (name == "ul" || name == "ol")
                        lists.Push(name == "ol" ? 1 : 0);
                    if (name == "li")
                    {
                        // The counter is popped and pushed back one higher, so <ol><li>a<li>b
                        // numbers "1. " then "2. "; a ul entry stays 0 and gives a bullet, as does
                        // an li outside any list.
                        int number = lists.Count > 0 ? lists.Pop() : 0;
                        lists.Push(number > 0 ? number + 1 : 0);
                        OpenParagraph();
                        // The marker is written before SyncSpans, and CloseParagraph has just
                        // emptied openSpans, so it never sits inside Bold, Italic or Underline.
                        WriteRun(number > 0 ? number + ". " : "\u2022 ");
                    }
                }
            }

            private void EndTag(string name)
            {
                string format = FormatOf(name);
                if (format != null)
                {
                    // Removes the most recent matching format; a stray closing tag changes
                    // nothing. For <b><i>x</b>y the formats go from Bold, Italic to Italic, and
                    // the next run closes both spans and reopens Italic.
                    int index = formats.LastIndexOf(format);
                    if (index >= 0)
                        formats.RemoveAt(index);
                }
                else if (name == "script" || name == "style" || name == "title")
                    skipping = false;
                else if (BlockTags.Contains(name))
                {
                    CloseParagraph();
                    heading = false;
                    // The count check keeps a stray </ul> or </ol> from popping an empty stack.
                    if ((name == "ul" || name == "ol") && lists.Count > 0)
                        lists.Pop();
                }
            }

            private static string FormatOf(string name)
            {
                switch (name)
                {
                    case "b":
                    case "strong":
                        return "Bold";
                    case "i":
                    case "em":
                        return "Italic";
                    case "u":
                        return "Underline";
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Collapses white space as HTML does and drops characters XML cannot hold.
            /// </summary>
            private void WriteText(string text)
            {
                var run = new StringBuilder();
                foreach (char c in text)
                {
                    // A non-breaking space is kept as a character; any other run of white space
                    // becomes one space, and none is written while lastWasSpace is true.
                    if (char.IsWhiteSpace(c) && c != '\u00A0')
                    {
                        if (!lastWasSpace)
                            run.Append(' ');
                        lastWasSpace = true;
                    }
                    else if (c >= ' ')
                    {
                        run.Append(c);
                        lastWasSpace = false;
                    }
                }
                // Text that collapses to nothing opens no paragraph.
                if (run.Length == 0)
                    return;
                OpenParagraph();
                SyncSpans();
                WriteRun(run.ToString());
            }

            private void WriteRun(string text)
            {
                writer.WriteStartElement("Run", XamlNamespace);
                // XAML reads a value opening with '{' as a markup extension; "{}" escapes it.
                writer.WriteAttributeString("Text", text[0] == '{' ? "{}" + text : text);
                writer.WriteEndElement();
            }

            private void OpenParagraph()
            {
                // Repeated calls leave the open paragraph as it is.
                if (paragraphOpen)
                    return;
                writer.WriteStartElement("Paragraph", XamlNamespace);
                if (heading)
                    writer.WriteAttributeString("FontWeight", "Bold");
                paragraphOpen = true;
                lastWasSpace = true;
            }

            private void CloseParagraph()
            {
                if (!paragraphOpen)
                    return;
                // Spans close innermost first before the paragraph; formats stay in force, so the
                // next run reopens them, e.g. <b>a<p>c puts c in a fresh Bold span.
                for (; openSpans.Count > 0; openSpans.RemoveAt(openSpans.Count - 1))
                    writer.WriteEndElement();
                writer.WriteEndElement();
                paragraphOpen = false;
                lastWasSpace = true;
            }

            /// <summary>
            /// Makes the open Bold / Italic / Underline elements match the formats in force, so
            /// badly nested or unclosed tags still give well-nested XAML.
            /// </summary>
            private void SyncSpans()
            {
                // Length of the common prefix; with openSpans Bold, Italic and formats Bold,
                // Underline it is 1, so Italic is closed and Underline opened.
                int common = 0;
                while (common < openSpans.Count && common < formats.Count && openSpans[common] == formats[common])
                    common++;
                for (; openSpans.Count > common; openSpans.RemoveAt(openSpans.Count - 1))
                    writer.WriteEndElement();
                for (; openSpans.Count < formats.Count; openSpans.Add(formats[openSpans.Count]))
                    writer.WriteStartElement(formats[openSpans.Count], XamlNamespace);
            }
        }

        private static string DecodeEntities(string text)
        {
            return EntityPattern.Replace(text, match =>
            {
                string name = match.Groups[1].Value;
                string value;
                if (name[0] != '#')
                    return Entities.TryGetValue(name.ToLowerInvariant(), out value) ? value : match.Value;
                int code;
                bool hex = name.Length > 1 && (name[1] == 'x' || name[1] == 'X');
                // Decimal or hex code points are kept only when XML can hold them: controls other
                // than tab, LF and CR, surrogates, U+FFFE, U+FFFF and values above 0x10FFFF stay
                // as written, and so does a number that overflows int.
                if (!int.TryParse(hex ? name.Substring(2) : name.Substring(1), hex ? NumberStyles.HexNumber : NumberStyles.None, CultureInfo.InvariantCulture, out code)
                    || code < 0x20 && code != 9 && code != 10 && code != 13 || code >= 0xD800 && code < 0xE000 || code == 0xFFFE || code == 0xFFFF || code > 0x10FFFF)
                    return match.Value;
                // Code points above 0xFFFF become a surrogate pair; e.g. "&#65;" gives "A".
                return char.ConvertFromUtf32(code);
            });
        }
    }
}
