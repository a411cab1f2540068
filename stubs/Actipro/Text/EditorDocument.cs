// Stand-in for the Actipro EditorDocument (ActiproSoftware.Text.Implementation): a text document
// with a file name, modified flag, read-only flag, language and undo history. No WPF type here.
using System.IO;

namespace ActiproSoftware.Text.Implementation;

public class EditorDocument
{
    private string _text = string.Empty;
    private bool _isModified;
    private readonly History _undoHistory;

    public EditorDocument()
    {
        _undoHistory = new History(this);
    }

    public event EventHandler TextChanged;

    public event EventHandler IsModifiedChanged;

    public string FileName { get; set; }

    /// <summary>Honoured by the editor control only; code can still change the text.</summary>
    public bool IsReadOnly { get; set; }

    public ISyntaxLanguage Language { get; set; } = new SyntaxLanguage("PlainText");

    public IUndoHistory UndoHistory => _undoHistory;

    public ITextSnapshot CurrentSnapshot => new TextSnapshot(_text);

    public string Text
    {
        get => _text;
        set => SetText(value);
    }

    public bool IsModified
    {
        get => _isModified;
        set
        {
            if (_isModified == value)
                return;
            _isModified = value;
            IsModifiedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Replaces the text as one undoable change; a real change marks the document modified.</summary>
    public void SetText(string text)
    {
        Replace(text, true);
    }

    /// <summary>Reads the file's text; the document takes its name, is not modified and has no undo history.</summary>
    public void LoadFile(string path)
    {
        string text = File.ReadAllText(path);
        FileName = path;
        _undoHistory.Clear();
        bool changed = text != _text;
        _text = text;
        IsModified = false;
        if (changed)
            TextChanged?.Invoke(this, EventArgs.Empty);
    }

    internal void Replace(string text, bool record)
    {
        text ??= string.Empty;
        if (text == _text)
            return;
        if (record)
            _undoHistory.Record(_text);
        _text = text;
        TextChanged?.Invoke(this, EventArgs.Empty);
        IsModified = true;
    }

    private sealed class TextSnapshot(string text) : ITextSnapshot
    {
        public string Text { get; } = text;
    }

    /// <summary>Keeps whole earlier texts, the newest 100 of them.</summary>
    private sealed class History(EditorDocument document) : IUndoHistory
    {
        private const int Limit = 100;
        private readonly LinkedList<string> _undo = new();
        private readonly Stack<string> _redo = new();

        public bool CanUndo => _undo.Count > 0;

        public bool CanRedo => _redo.Count > 0;

        public bool Undo()
        {
            if (!CanUndo)
                return false;
            string text = _undo.Last.Value;
            _undo.RemoveLast();
            _redo.Push(document.Text);
            document.Replace(text, false);
            return true;
        }

        public bool Redo()
        {
            if (!CanRedo)
                return false;
            Push(document.Text);
            document.Replace(_redo.Pop(), false);
            return true;
        }

        internal void Record(string previous)
        {
            Push(previous);
            _redo.Clear();
        }

        internal void Clear()
        {
            _undo.Clear();
            _redo.Clear();
        }

        private void Push(string text)
        {
            _undo.AddLast(text);
            if (_undo.Count > Limit)
                _undo.RemoveFirst();
        }
    }
}
