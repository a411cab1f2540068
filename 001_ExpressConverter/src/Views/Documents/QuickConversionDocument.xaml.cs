/*
 * Code-behind that passes the left files viewer's active-file change on to a view model command.
 */
using System.Windows;
using System.Windows.Controls;
using ExpressConverter.ViewModels.Editor;

namespace ExpressConverter.Views.Documents
{
    /// <summary>
    /// Interaction logic for QuickConversionDocument.xaml
    /// </summary>
    public partial class QuickConversionDocument : UserControl
    {
        public QuickConversionDocument()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The null-conditional calls make this do nothing when the viewer's DataContext is not an
        /// EditorFilesViewerViewModel or it has no ApplicationCommands; the command gets no
        /// parameter.
        /// </summary>
        private void FilesViewerLeft_ActiveFileChanged(object sender, RoutedEventArgs e)
        {
            (FilesViewerLeft.DataContext as EditorFilesViewerViewModel)?.ApplicationCommands?.OnLeftPanelActiveFileChangedCmd.Execute(null);
        }
    }
}
