using System.Windows;
using System.Windows.Controls;
using ExpressConverter.ViewModels.Editor;

namespace ExpressConverter.Views.Documents
{
    /// <summary>
    /// Interaction logic for QuckConversionDocument.xaml
    /// </summary>
    public partial class QuckConversionDocument : UserControl
    {
        /// <summary>
        /// Two viewers in equal-width columns; each raises its own ActiveFileChanged.
        /// </summary>
        public QuckConversionDocument()
        {
            InitializeComponent();
        }

        private void FilesViewerLeft_ActiveFileChanged(object sender, RoutedEventArgs e)
        {
            (FilesViewerLeft.DataContext as EditorFilesViewerViewModel)?.ApplicationCommands?.OnLeftPanelActiveFileChangedCmd.Execute(null);
        }
    }
}
