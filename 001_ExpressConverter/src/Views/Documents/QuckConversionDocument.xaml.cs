using System.Windows.Controls;

namespace ExpressConverter.Views.Documents
{
    /// <summary>
    /// Interaction logic for QuckConversionDocument.xaml
    /// </summary>
    public partial class QuckConversionDocument : UserControl
    {
        /// <summary>
        /// Two viewers in equal-width columns; each raises its own ActiveFileChanged.
        /// </summary>
        public QuckConversionDocument()
        {
            InitializeComponent();
        }
    }
}
