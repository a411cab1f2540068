/*
 * Token kinds for HTML lexing: tag delimiters, names, text, comments, end of input.
 */
namespace HTMLConverter
{
    internal enum HtmlTokenType
    {
        OpeningTagStart,
        ClosingTagStart,
        TagEnd,
        EmptyTagEnd,

        EqualSign,

        Name,
        Atom,

        Text,
        Comment,

        EOF
    }
}
