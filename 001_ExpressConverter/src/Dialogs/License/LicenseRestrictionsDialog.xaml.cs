using System.Windows.Controls;

namespace ExpressConverter.Dialogs.License
{
    /// <summary>
    /// Lists the licensed directions and their permissions from LicenseRestrictionsDialogViewModel.
    /// </summary>
    public partial class LicenseRestrictionsDialog : UserControl
    {
        public LicenseRestrictionsDialog()
        {
            InitializeComponent();
        }
    }
}
