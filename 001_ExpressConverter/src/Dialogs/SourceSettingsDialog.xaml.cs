using System.Windows.Controls;

namespace ExpressConverter.Dialogs
{
    /// <summary>
    /// Interaction logic for SourceSettingsDialog.xaml
    /// </summary>
    public partial class SourceSettingsDialog : UserControl
    {
        public SourceSettingsDialog()
        {
            InitializeComponent();
        }
    }
}
