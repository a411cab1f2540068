// Stand-in for the Actipro syntax languages (ActiproSoftware.Text.Implementation): a language known
// by its key, the .langdef reader and the line commenters. No WPF type here.
using System.IO;
using System.Xml.Linq;

namespace ActiproSoftware.Text.Implementation;

public class SyntaxLanguage(string key) : ISyntaxLanguage
{
    public string Key { get; } = key;

    public ILineCommenter LineCommenter { get; private set; }

    public void RegisterLineCommenter(ILineCommenter commenter)
    {
        LineCommenter = commenter;
    }
}

/// <summary>
/// Reads a language definition, e.g. <c>&lt;LanguageDefinition LanguageKey="Sql" /&gt;</c>: the
/// language's key is the LanguageKey attribute.
/// </summary>
public class SyntaxLanguageDefinitionSerializer
{
    public ISyntaxLanguage LoadFromStream(Stream stream)
    {
        XElement root = XDocument.Load(stream).Root;
        if (root?.Name.LocalName != "LanguageDefinition")
            throw new InvalidDataException("Not a language definition.");
        return new SyntaxLanguage((string)root.Attribute("LanguageKey"));
    }
}

/// <summary>Comments a line by putting the delimiter at its start.</summary>
public class LineBasedLineCommenter : ILineCommenter
{
    public string StartDelimiter { get; set; }
}

/// <summary>Comments lines by enclosing them in the start and end delimiters.</summary>
public class RangeLineCommenter : ILineCommenter
{
    public string StartDelimiter { get; set; }

    public string EndDelimiter { get; set; }
}
