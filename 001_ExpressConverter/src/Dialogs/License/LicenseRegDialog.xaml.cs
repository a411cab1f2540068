/*
 * Code-behind of the register/unregister dialog: a button handler picks a file and puts its whole
 * text into the bound LicenseRegDialogViewModel, which checks and saves it when OK is pressed.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ExpressConverter.ViewModels.Dialogs.License;
using Microsoft.Win32;

namespace ExpressConverter.Dialogs.License
{
    /// <summary>
    /// Register / Unregister dialog of LicenseRegDialogViewModel; the file picker lives here.
    /// </summary>
    public partial class LicenseRegDialog : UserControl
    {
        public LicenseRegDialog()
        {
            InitializeComponent();
        }

        private void OpenFile_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "License files (*.txt)|*.txt|All files (*.*)|*.*" };
            // Cancelling the picker, or a DataContext of another type, leaves the text unchanged.
            if (dialog.ShowDialog() == true && DataContext is LicenseRegDialogViewModel viewModel)
                viewModel.LicenseText = File.ReadAllText(dialog.FileName);
        }
    }
}
