using ExpressConverter.ViewModels.Dialogs;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

namespace ExpressConverter.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectFilesDialog.xaml: the file picker lives here, off the view
    /// model.
    /// </summary>
    public partial class SelectFilesDialog : UserControl
    {
        public SelectFilesDialog()
        {
            InitializeComponent();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            var picker = new OpenFileDialog { Multiselect = true };
            if (picker.ShowDialog() == true)
                (DataContext as SelectFilesDialogViewModel)?.AddPaths(picker.FileNames);
        }
    }
}
