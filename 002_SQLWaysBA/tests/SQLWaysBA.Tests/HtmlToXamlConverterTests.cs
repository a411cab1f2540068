/*
 * Checks HtmlToXamlConverter.ConvertHtmlToXaml on a small, untidy HTML licence text. The flag
 * picks a Section or FlowDocument root. The paragraphs, inline formatting, entities and dropped
 * markup must come out as asserted. Text is read back by joining the Text attributes of the Run
 * elements under a node and trimming the ends.
 */
using System.Linq;
using System.Xml.Linq;
using HTMLConverter;
using Xunit;

namespace SQLWaysBA.Tests
{
    public class HtmlToXamlConverterTests
    {
        private static readonly XNamespace Ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>
        /// Covers extra spaces in the heading, a comment, a style in the head, named and numeric
        /// entities, a br, an unclosed li, a script holding a less-than sign, an unknown entity and
        /// tags left open at the end.
        /// </summary>
        private const string Eula =
            "<!DOCTYPE html><html><head><title>EULA</title><style>p { color: red }</style></head><body>\n" +
            "<h1>License   Agreement</h1><!-- internal note -->\n" +
            "<p>Read this <b>carefully</b> &amp; accept &lt;all&gt; terms.<br>Second line</p>\n" +
            "<ul><li>No copying</li><li>No resale &#169; 2024</ul>\n" +
            "<script>if (a < b) alert('x')</script>\n" +
            "<p>Unclosed <i>italic <u>text</i> &bogus; ends";

        private static string Text(XElement e)
        {
            return string.Concat(e.Descendants(Ns + "Run").Select(r => (string)r.Attribute("Text"))).Trim();
        }

        [Theory]
        [InlineData(false, "Section")]
        [InlineData(true, "FlowDocument")]
        public void EulaBecomesParagraphsWithFormatting(bool asFlowDocument, string root)
        {
            var xaml = XDocument.Parse(HtmlToXamlConverter.ConvertHtmlToXaml(Eula, asFlowDocument)).Root;

            Assert.Equal(Ns + root, xaml.Name);
            // The heading and each list item become paragraphs, and list items get a bullet and a
            // space. The br adds no text, so its two lines join, and the unknown entity stays as
            // written.
            Assert.Equal(new[]
            {
                "License Agreement",
                "Read this carefully & accept <all> terms.Second line",
                "\u2022 No copying",
                "\u2022 No resale \u00A9 2024",
                "Unclosed italic text &bogus; ends",
            }, xaml.Elements(Ns + "Paragraph").Select(Text));
            Assert.Equal("carefully", Text(xaml.Descendants(Ns + "Bold").Single()));
            Assert.Single(xaml.Descendants(Ns + "LineBreak"));
            // </i> ends the italic span; the unclosed <u> stays in force to the end.
            Assert.Equal("italic text", Text(xaml.Descendants(Ns + "Italic").Single()));
            // Several Underline elements can hold the u text, and the last one holds what follows
            // the closing i tag.
            Assert.Equal("&bogus; ends", Text(xaml.Descendants(Ns + "Underline").Last()));
            Assert.DoesNotContain("alert", xaml.ToString());
            Assert.DoesNotContain("note", xaml.ToString());
        }

        [Fact]
        public void TextOpeningWithABraceIsNotAMarkupExtension()
        {
            // The leading {} escapes the brace, since XAML would otherwise read {Licensee} as a
            // markup extension.
            Assert.Contains("Text=\"{}{Licensee} agrees\"", HtmlToXamlConverter.ConvertHtmlToXaml("<p>{Licensee} agrees</p>", false));
        }
    }
}
