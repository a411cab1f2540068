using System.Windows.Controls;

namespace ExpressConverter.Dialogs.License
{
    /// <summary>
    /// The License dialog: the licence text (or the refusal) and the register, unregister and
    /// restrictions buttons of LicenseInfoDialogViewModel.
    /// </summary>
    public partial class LicenseInfoDialog : UserControl
    {
        public LicenseInfoDialog()
        {
            InitializeComponent();
        }
    }
}
