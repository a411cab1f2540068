/*
 * Shows the registration page bound to its view model, which becomes DataContext before the XAML
 * loads.
 */
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.Views
{
    /// <summary>
    /// Interaction logic for RegistrationView.xaml
    /// </summary>
    public partial class RegistrationView
    {
        public RegistrationView(RegistrationViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
