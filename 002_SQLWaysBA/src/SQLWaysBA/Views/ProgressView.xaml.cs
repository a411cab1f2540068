/*
 * Gives the progress page its view model as DataContext before InitializeComponent loads the XAML.
 */
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.Views
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView
    {
        public ProgressView(ProgressViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
