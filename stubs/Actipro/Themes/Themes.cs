// Stand-in for the Actipro themes (ActiproSoftware.Windows.Themes): the native-theme switch and
// the window chrome that the shell sets; both are kept and change nothing in plain WPF.
using System.Windows;

namespace ActiproSoftware.Windows.Themes;

public static class ThemeManager
{
    public static bool AreNativeThemesEnabled { get; set; }
}

/// <summary>A window's chrome; the window keeps its standard frame.</summary>
public class WindowChrome
{
    public static readonly DependencyProperty ChromeProperty = DependencyProperty.RegisterAttached(
        "Chrome", typeof(WindowChrome), typeof(WindowChrome), new PropertyMetadata(null));

    public static void SetChrome(Window window, WindowChrome chrome) => window.SetValue(ChromeProperty, chrome);
}
