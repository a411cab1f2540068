// Stand-in for the Actipro text model interfaces (ActiproSoftware.Text): only the members the
// program calls. No WPF type here: the editor view models use these in tests.
namespace ActiproSoftware.Text;

/// <summary>The text of a document at one moment.</summary>
public interface ITextSnapshot
{
    string Text { get; }
}

/// <summary>Marks a line commenter that a language can carry.</summary>
public interface ILineCommenter
{
}

/// <summary>A syntax language, known by its key; it keeps the line commenter registered on it.</summary>
public interface ISyntaxLanguage
{
    string Key { get; }

    ILineCommenter LineCommenter { get; }

    void RegisterLineCommenter(ILineCommenter commenter);
}

/// <summary>Undo and redo of a document's text changes.</summary>
public interface IUndoHistory
{
    bool CanUndo { get; }

    bool CanRedo { get; }

    bool Undo();

    bool Redo();
}
