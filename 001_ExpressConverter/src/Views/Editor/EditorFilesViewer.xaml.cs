/*
 * Code-behind for a files viewer that pairs a file combo box with a syntax editor. It turns combo
 * box selection changes into a bubbling ActiveFileChanged routed event that containing views can
 * handle. Undo and redo act on the current document's undo history, and their CanExecute handlers
 * report whether a step is available. Cut, copy, paste and select-all go through the editor's
 * active view. Changes to the document's modified flag are passed to the view model's command.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Text;
using ExpressConverter.ViewModels.Editor;

namespace ExpressConverter.Views.Editor
{
    /// <summary>
    /// Interaction logic for EditorFilesViewer.xaml
    /// </summary>
    public partial class EditorFilesViewer : UserControl
    {
        /// <summary>
        /// Bubble routing lets an ancestor handle the event without a reference to this control.
        /// </summary>
        public static readonly RoutedEvent ActiveFileChangedEvent = EventManager.RegisterRoutedEvent("ActiveFileChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof (EditorFilesViewer));
        /// <summary>
        /// CLR wrapper so XAML and code can attach handlers through the routed event system.
        /// </summary>
        public event RoutedEventHandler ActiveFileChanged
        {
            add { this.AddHandler(ActiveFileChangedEvent, value); }
            remove { this.RemoveHandler(ActiveFileChangedEvent, value); }
        }

        public EditorFilesViewer()
        {
            InitializeComponent();
        }

        #region FilesComboBox
        private void FilesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised on every selection change, and it carries no payload about which file is now
            // selected.
            RoutedEventArgs args = new RoutedEventArgs(EditorFilesViewer.ActiveFileChangedEvent);
            RaiseEvent(args);
        }

        /// <summary>
        /// Hands the shown document to the view model, which mirrors its modified flag.
        /// </summary>
        private void FilesTextEditor_DocumentIsModifiedChanged(object sender, EventArgs e)
        {
            (DataContext as EditorFilesViewerViewModel)?.DocumentIsModifiedChangedCommand.Execute(FilesTextEditor.Document);
        }
        #endregion

        #region EditingCommands
        private void Undo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FilesTextEditor.Document.UndoHistory.Undo();
        }

        /// <summary>
        /// Leaves Undo disabled while the current document's history has nothing to undo.
        /// </summary>
        private void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = FilesTextEditor.Document.UndoHistory.CanUndo;
        }

        private void Redo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FilesTextEditor.Document.UndoHistory.Redo();
        }

        /// <summary>
        /// Leaves Redo disabled while the current document's history has nothing to redo.
        /// </summary>
        private void Redo_CanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = FilesTextEditor.Document.UndoHistory.CanRedo;
        }

        /// <summary>
        /// Clipboard actions use the active view, so they follow that view's selection.
        /// </summary>
        private void Cut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FilesTextEditor.ActiveView.CutToClipboard();
        }

        private void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FilesTextEditor.ActiveView.CopyToClipboard();
        }

        private void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FilesTextEditor.ActiveView.PasteFromClipboard();
        }

        /// <summary>
        /// Selects the whole text through the active view's selection.
        /// </summary>
        private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FilesTextEditor.ActiveView.Selection.SelectAll();
        }
        #endregion
    }
}
