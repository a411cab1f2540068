// Stand-in for the Actipro docking windows (ActiproSoftware.Windows.Controls.Docking): plain WPF
// content controls that a DockSite shows as tabs; their state lives in dependency properties.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ActiproSoftware.Windows.Controls.Docking;

public enum DockingWindowState
{
    Docked,
    Document,
    AutoHide,
    Floating,
}

public class DockingWindowEventArgs(DockingWindow window) : EventArgs
{
    public DockingWindow Window { get; } = window;
}

/// <summary>The windows about to close or just closed.</summary>
public class DockingWindowsEventArgs(IList<DockingWindow> windows) : EventArgs
{
    public IList<DockingWindow> Windows { get; } = windows;
}

public abstract class DockingWindow : ContentControl
{
    public static readonly DependencyProperty TitleProperty = Register(nameof(Title), typeof(string), typeof(DockingWindow), null);

    public static readonly DependencyProperty CanCloseProperty = Register(nameof(CanClose), typeof(bool), typeof(DockingWindow), true);

    /// <summary>At most one window of a DockSite is active; activating one deactivates the other.</summary>
    public static readonly DependencyProperty IsActiveProperty = Register(nameof(IsActive), typeof(bool), typeof(DockingWindow), false,
        (d, e) => ((DockingWindow)d).Site?.OnIsActiveChanged((DockingWindow)d));

    private protected static DependencyProperty Register(string name, Type type, Type owner, object defaultValue, PropertyChangedCallback changed = null)
        => DependencyProperty.Register(name, type, owner, new PropertyMetadata(defaultValue, changed));

    protected DockingWindow()
    {
        Focusable = false;
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public bool CanClose
    {
        get => (bool)GetValue(CanCloseProperty);
        set => SetValue(CanCloseProperty, value);
    }

    public bool IsActive
    {
        get => (bool)GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }

    /// <summary>The site showing this window, null once it is closed.</summary>
    internal DockSite Site { get; set; }

    /// <summary>The tab that shows this window in the site, and the tab control holding that tab.</summary>
    internal TabItem Tab { get; set; }

    internal TabControl Host { get; set; }

    public void Activate()
    {
        SetCurrentValue(IsActiveProperty, true);
    }

    /// <summary>A click in the window activates it, as a user would expect.</summary>
    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
        Activate();
        base.OnPreviewMouseDown(e);
    }

    /// <summary>Asks the site to close the window.</summary>
    public void Close()
    {
        Site?.CloseWindow(this);
    }
}

public class DocumentWindow : DockingWindow
{
}

public class ToolWindow : DockingWindow
{
    public static readonly DependencyProperty DefaultDockSideProperty = Register(nameof(DefaultDockSide), typeof(Side), typeof(ToolWindow), Side.Right, OnPlacementChanged);

    /// <summary>Docked, auto-hidden and floating tools are docked at their side; Document puts the tool among the documents.</summary>
    public static readonly DependencyProperty StateProperty = Register(nameof(State), typeof(DockingWindowState), typeof(ToolWindow), DockingWindowState.Docked, OnPlacementChanged);

    public static readonly DependencyProperty CanAutoHideProperty = Register(nameof(CanAutoHide), typeof(bool), typeof(ToolWindow), true);

    public static readonly DependencyProperty CanFloatProperty = Register(nameof(CanFloat), typeof(bool), typeof(ToolWindow), true);

    public static readonly DependencyProperty CanBecomeDocumentProperty = Register(nameof(CanBecomeDocument), typeof(bool), typeof(ToolWindow), true);

    public static readonly DependencyProperty HasOptionsButtonProperty = Register(nameof(HasOptionsButton), typeof(bool), typeof(ToolWindow), true);

    public Side DefaultDockSide
    {
        get => (Side)GetValue(DefaultDockSideProperty);
        set => SetValue(DefaultDockSideProperty, value);
    }

    public DockingWindowState State
    {
        get => (DockingWindowState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public bool CanAutoHide
    {
        get => (bool)GetValue(CanAutoHideProperty);
        set => SetValue(CanAutoHideProperty, value);
    }

    public bool CanFloat
    {
        get => (bool)GetValue(CanFloatProperty);
        set => SetValue(CanFloatProperty, value);
    }

    public bool CanBecomeDocument
    {
        get => (bool)GetValue(CanBecomeDocumentProperty);
        set => SetValue(CanBecomeDocumentProperty, value);
    }

    public bool HasOptionsButton
    {
        get => (bool)GetValue(HasOptionsButtonProperty);
        set => SetValue(HasOptionsButtonProperty, value);
    }

    private static void OnPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var window = (ToolWindow)d;
        window.Site?.Place(window);
    }
}
