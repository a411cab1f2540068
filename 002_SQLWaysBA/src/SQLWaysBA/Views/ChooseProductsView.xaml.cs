/*
 * A view's code-behind that sets the given view model as DataContext before InitializeComponent,
 * so bindings resolve against it while the XAML loads.
 */
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.Views
{
    /// <summary>
    /// Interaction logic for ChooseProductsView.xaml
    /// </summary>
    public partial class ChooseProductsView
    {
        public ChooseProductsView(ChooseProductsViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
