/*
 * A view's code-behind that binds to a FinishViewModel and forwards a hyperlink's navigate event
 * to that view model's OpenLogFile.
 */
using System.Windows.Navigation;
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.Views
{
    /// <summary>
    /// Interaction logic for FinishView.xaml
    /// </summary>
    public partial class FinishView
    {
        public FinishView(FinishViewModel vm)
        {
            DataContext = vm;
            InitializeComponent();
        }
         

        /// <summary>
        /// If DataContext is not a FinishViewModel, the as-cast yields null and the call throws.
        /// </summary>
        private void Hyperlink_LogFile(object sender, RequestNavigateEventArgs e)
        {
            (DataContext as FinishViewModel).OpenLogFile();
        }
    }
}
