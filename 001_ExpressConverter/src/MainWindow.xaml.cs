/*
 * Code-behind for the shell window. It loads the window icon from an embedded resource, applies
 * Actipro window chrome, and forwards window and dock site lifecycle events to MainViewModel
 * commands. A forward is skipped silently when the DataContext is not a MainViewModel.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Themes;

using ExpressConverter.ViewModels;

namespace ExpressConverter;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        Uri uri = new("pack://application:,,,/ExpressConverter;component/Resources/Icons/ExpressConverter.ico", UriKind.RelativeOrAbsolute);
        // The icon is set before InitializeComponent, so an Icon assigned in XAML would replace
        // it.
        Icon = BitmapFrame.Create(uri);

        InitializeComponent();
        WindowChrome.SetChrome(this, new WindowChrome());
    }

    private void OnExitClick(object sender, RoutedEventArgs e)
    {
        Close();
    }

    // The window's and the DockSite's events go to the shell view model's commands.
    private void OnLoaded(object sender, RoutedEventArgs e)
        => (DataContext as MainViewModel)?.WindowLoadedCommand.Execute(null);

    /// <summary>
    /// The dock site control itself is the command parameter. The CancelEventArgs are not passed,
    /// so the command has no access to e.Cancel.
    /// </summary>
    private void OnClosing(object sender, CancelEventArgs e)
        => (DataContext as MainViewModel)?.WindowClosingCommand.Execute(dockSite);

    /// <summary>
    /// Here the whole DockingWindowsEventArgs goes to the command.
    /// </summary>
    private void OnDockSiteWindowsClosing(object sender, DockingWindowsEventArgs e)
        => (DataContext as MainViewModel)?.DockSiteWindowsClosingCmd.Execute(e);
}
