/*
 * Binds the maintenance page to its view model, set as DataContext before the XAML is loaded.
 */
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.Views
{
    /// <summary>
    /// Interaction logic for MaintenanceView.xaml
    /// </summary>
    public partial class MaintenanceView
    {
        public MaintenanceView(MaintenanceViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
