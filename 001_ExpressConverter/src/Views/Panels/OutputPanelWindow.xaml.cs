using System.Windows.Controls;

namespace ExpressConverter.Views.Panels
{
    /// <summary>
    /// Interaction logic for OutputPanelWindow.xaml
    /// </summary>
    public partial class OutputPanelWindow : UserControl
    {
        /// <summary>
        /// The XAML hosts one SyntaxEditor, named ElemTextContainer, filling the grid.
        /// </summary>
        public OutputPanelWindow()
        {
            InitializeComponent();
        }
    }
}
