/*
 * Code-behind for a user control whose only logic is building its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace ExpressConverter.Views.Documents
{
    /// <summary>
    /// Interaction logic for EditorDocument.xaml
    /// </summary>
    public partial class EditorDocument : UserControl
    {
        public EditorDocument()
        {
            InitializeComponent();
        }
    }
}
