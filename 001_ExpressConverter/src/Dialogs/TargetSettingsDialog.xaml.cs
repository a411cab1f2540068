using System.Windows.Controls;

namespace ExpressConverter.Dialogs
{
    /// <summary>
    /// Interaction logic for TargetSettingsDialog.xaml
    /// </summary>
    public partial class TargetSettingsDialog : UserControl
    {
        public TargetSettingsDialog()
        {
            InitializeComponent();
        }
    }
}
