using System.Windows;
using System.Windows.Media.Imaging;

using ActiproSoftware.Windows.Themes;

namespace ExpressConverter;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        // Pack URI into this assembly; renaming the assembly or moving the icon breaks it at
        // startup.
        Uri uri = new("pack://application:,,,/ExpressConverter;component/Resources/Icons/ExpressConverter.ico", UriKind.RelativeOrAbsolute);
        Icon = BitmapFrame.Create(uri);

        InitializeComponent();
        // Actipro chrome is applied after InitializeComponent, once the window content exists.
        WindowChrome.SetChrome(this, new WindowChrome());
    }

    private void OnExitClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
