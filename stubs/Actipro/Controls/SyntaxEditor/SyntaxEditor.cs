// Stand-in for the Actipro SyntaxEditor (ActiproSoftware.Windows.Controls.SyntaxEditor): a plain
// text box kept in step with its EditorDocument both ways; user edits are blocked while the document
// is read-only, and undo/redo go through the document's undo history.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Text.Implementation;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor;

/// <summary>
/// The document's Language is never read here, so the text appears uncoloured in a plain text box,
/// unlike Actipro's SyntaxEditor, which highlights text by the document's syntax language.
/// </summary>
public class SyntaxEditor : Control
{
    /// <summary>Never null: without a document the editor has an empty one of its own.</summary>
    public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
        nameof(Document), typeof(EditorDocument), typeof(SyntaxEditor),
        new PropertyMetadata(null, (d, e) => ((SyntaxEditor)d).OnDocumentChanged((EditorDocument)e.OldValue), (d, v) => v ?? new EditorDocument()));

    public static readonly DependencyProperty IsTextWrappingEnabledProperty = DependencyProperty.Register(
        nameof(IsTextWrappingEnabled), typeof(bool), typeof(SyntaxEditor),
        new PropertyMetadata(false, (d, e) => ((SyntaxEditor)d)._box.TextWrapping = (bool)e.NewValue ? TextWrapping.Wrap : TextWrapping.NoWrap));

    private readonly TextBox _box = new()
    {
        AcceptsReturn = true,
        AcceptsTab = true,
        IsUndoEnabled = false,
        FontFamily = new FontFamily("Consolas"),
        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
    };
    private bool _syncing;

    public SyntaxEditor()
    {
        ActiveView = new EditorView(_box);
        _box.TextChanged += (s, e) => Sync(() => Document.SetText(_box.Text));
        CommandManager.AddPreviewCanExecuteHandler(_box, OnPreviewCanExecute);
        CommandManager.AddPreviewExecutedHandler(_box, OnPreviewExecuted);
        AddVisualChild(_box);
        Focusable = false;
        CoerceValue(DocumentProperty);
    }

    /// <summary>Raised when the shown document's IsModified changes.</summary>
    public event EventHandler DocumentIsModifiedChanged;

    public EditorDocument Document
    {
        get => (EditorDocument)GetValue(DocumentProperty);
        set => SetValue(DocumentProperty, value);
    }

    public bool IsTextWrappingEnabled
    {
        get => (bool)GetValue(IsTextWrappingEnabledProperty);
        set => SetValue(IsTextWrappingEnabledProperty, value);
    }

    public EditorView ActiveView { get; }

    protected override int VisualChildrenCount => 1;

    protected override Visual GetVisualChild(int index) => _box;

    protected override Size MeasureOverride(Size constraint)
    {
        _box.Measure(constraint);
        return _box.DesiredSize;
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
        _box.Arrange(new Rect(arrangeBounds));
        return arrangeBounds;
    }

    private void OnDocumentChanged(EditorDocument previous)
    {
        if (previous != null)
        {
            previous.TextChanged -= OnDocumentTextChanged;
            previous.IsModifiedChanged -= OnDocumentIsModifiedChanged;
        }
        Document.TextChanged += OnDocumentTextChanged;
        Document.IsModifiedChanged += OnDocumentIsModifiedChanged;
        OnDocumentTextChanged(null, EventArgs.Empty);
    }

    private void OnDocumentTextChanged(object sender, EventArgs e) => Sync(() =>
    {
        _box.Text = Document.Text;
        _box.IsReadOnly = Document.IsReadOnly;
    });

    private void OnDocumentIsModifiedChanged(object sender, EventArgs e) => DocumentIsModifiedChanged?.Invoke(this, EventArgs.Empty);

    /// <summary>Copies text one way without the copy coming back.</summary>
    private void Sync(Action copy)
    {
        if (_syncing)
            return;
        _syncing = true;
        try
        {
            copy();
        }
        finally
        {
            _syncing = false;
        }
    }

    private void OnPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        if (e.Command == ApplicationCommands.Undo || e.Command == ApplicationCommands.Redo)
        {
            e.CanExecute = !Document.IsReadOnly && (e.Command == ApplicationCommands.Undo ? Document.UndoHistory.CanUndo : Document.UndoHistory.CanRedo);
            e.Handled = true;
        }
    }

    private void OnPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        if (e.Command == ApplicationCommands.Undo)
            e.Handled = Document.UndoHistory.Undo();
        else if (e.Command == ApplicationCommands.Redo)
            e.Handled = Document.UndoHistory.Redo();
    }
}

/// <summary>The editor's view: clipboard commands and the selection.</summary>
public class EditorView
{
    private readonly TextBox _box;

    internal EditorView(TextBox box)
    {
        _box = box;
        Selection = new EditorSelection(box);
    }

    public EditorSelection Selection { get; }

    public void CutToClipboard() => _box.Cut();

    public void CopyToClipboard() => _box.Copy();

    public void PasteFromClipboard() => _box.Paste();
}

public class EditorSelection
{
    private readonly TextBox _box;

    internal EditorSelection(TextBox box)
    {
        _box = box;
    }

    public void SelectAll() => _box.SelectAll();
}
