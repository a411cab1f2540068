// Stand-in for the Actipro DockSite (ActiproSoftware.Windows.Controls.Docking): a plain WPF control
// that generates a DocumentWindow or ToolWindow for each item of its items sources (DataContext and
// Content = the item, shown through the template selector, container style applied) and shows the
// documents as tabs in the middle and the tools as tabs docked at their side, with splitters.
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Docking;

/// <summary>
/// In this stub, documents sit only as tabs in the middle and tools only as tabs at their
/// DefaultDockSide, with no dragging, floating, auto-hide or layout saving. Actipro's DockSite
/// offers all of these.
/// </summary>
public class DockSite : Control
{
    public static readonly DependencyProperty DocumentItemsSourceProperty = Register<IEnumerable>(nameof(DocumentItemsSource), OnItemsSourceChanged);
    public static readonly DependencyProperty ToolItemsSourceProperty = Register<IEnumerable>(nameof(ToolItemsSource), OnItemsSourceChanged);
    public static readonly DependencyProperty DocumentItemTemplateSelectorProperty = Register<DataTemplateSelector>(nameof(DocumentItemTemplateSelector), OnLookChanged);
    public static readonly DependencyProperty ToolItemTemplateSelectorProperty = Register<DataTemplateSelector>(nameof(ToolItemTemplateSelector), OnLookChanged);
    public static readonly DependencyProperty DocumentItemContainerStyleProperty = Register<Style>(nameof(DocumentItemContainerStyle), OnLookChanged);
    public static readonly DependencyProperty ToolItemContainerStyleProperty = Register<Style>(nameof(ToolItemContainerStyle), OnLookChanged);

    private const double SideSize = 200;
    private readonly Grid _root = new();
    private readonly TabControl _documents = new();
    private readonly Dictionary<Side, (TabControl Tabs, GridSplitter Splitter, DefinitionBase Size)> _sides = new();
    private readonly List<DockingWindow> _windows = new();
    private DockingWindow _active;

    public DockSite()
    {
        var middle = new Grid();
        for (int i = 0; i < 5; i++)
        {
            // 0 and 4: tools, 1 and 3: splitters, 2: the middle.
            _root.RowDefinitions.Add(new RowDefinition { Height = Length(i) });
            middle.ColumnDefinitions.Add(new ColumnDefinition { Width = Length(i) });
        }
        Grid.SetRow(middle, 2);
        _root.Children.Add(middle);
        Grid.SetColumn(_documents, 2);
        middle.Children.Add(_documents);
        AddSide(Side.Top, _root, 0, 1);
        AddSide(Side.Bottom, _root, 4, 3);
        AddSide(Side.Left, middle, 0, 1);
        AddSide(Side.Right, middle, 4, 3);
        AddVisualChild(_root);
        Focusable = false;
    }

    public event EventHandler<DockingWindowsEventArgs> WindowsClosing;

    public event EventHandler<DockingWindowsEventArgs> WindowsClosed;

    public event EventHandler<DockingWindowEventArgs> WindowActivated;

    public IEnumerable DocumentItemsSource
    {
        get => (IEnumerable)GetValue(DocumentItemsSourceProperty);
        set => SetValue(DocumentItemsSourceProperty, value);
    }

    public IEnumerable ToolItemsSource
    {
        get => (IEnumerable)GetValue(ToolItemsSourceProperty);
        set => SetValue(ToolItemsSourceProperty, value);
    }

    public DataTemplateSelector DocumentItemTemplateSelector
    {
        get => (DataTemplateSelector)GetValue(DocumentItemTemplateSelectorProperty);
        set => SetValue(DocumentItemTemplateSelectorProperty, value);
    }

    public DataTemplateSelector ToolItemTemplateSelector
    {
        get => (DataTemplateSelector)GetValue(ToolItemTemplateSelectorProperty);
        set => SetValue(ToolItemTemplateSelectorProperty, value);
    }

    public Style DocumentItemContainerStyle
    {
        get => (Style)GetValue(DocumentItemContainerStyleProperty);
        set => SetValue(DocumentItemContainerStyleProperty, value);
    }

    public Style ToolItemContainerStyle
    {
        get => (Style)GetValue(ToolItemContainerStyleProperty);
        set => SetValue(ToolItemContainerStyleProperty, value);
    }

    /// <summary>A copy of the open document windows, so callers may close them while looping.</summary>
    public IList<DocumentWindow> Documents => _windows.OfType<DocumentWindow>().ToList();

    /// <summary>A copy of the open tool windows.</summary>
    public IList<ToolWindow> ToolWindows => _windows.OfType<ToolWindow>().ToList();

    protected override int VisualChildrenCount => 1;

    protected override Visual GetVisualChild(int index) => _root;

    protected override Size MeasureOverride(Size constraint)
    {
        _root.Measure(constraint);
        return _root.DesiredSize;
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
        _root.Arrange(new Rect(arrangeBounds));
        return arrangeBounds;
    }

    /// <summary>Raises WindowsClosing, removes the window and raises WindowsClosed.</summary>
    internal void CloseWindow(DockingWindow window)
    {
        var windows = new List<DockingWindow> { window };
        WindowsClosing?.Invoke(this, new DockingWindowsEventArgs(windows));
        Remove(window);
        WindowsClosed?.Invoke(this, new DockingWindowsEventArgs(windows));
    }

    internal void OnIsActiveChanged(DockingWindow window)
    {
        if (!window.IsActive)
        {
            if (_active == window)
                _active = null;
            return;
        }
        if (_active == window)
            return;
        DockingWindow previous = _active;
        _active = window;
        previous?.SetCurrentValue(DockingWindow.IsActiveProperty, false);
        window.Tab.IsSelected = true;
        WindowActivated?.Invoke(this, new DockingWindowEventArgs(window));
    }

    /// <summary>Puts the window's tab among the documents or at its tool side.</summary>
    internal void Place(DockingWindow window)
    {
        TabControl host = window is ToolWindow tool && tool.State != DockingWindowState.Document
            ? _sides[tool.DefaultDockSide].Tabs
            : _documents;
        if (window.Host == host)
            return;
        window.Host?.Items.Remove(window.Tab);
        window.Host = host;
        host.Items.Add(window.Tab);
        if (window.IsActive)
            window.Tab.IsSelected = true;
        UpdateSides();
    }

    private static DependencyProperty Register<T>(string name, PropertyChangedCallback changed)
        => DependencyProperty.Register(name, typeof(T), typeof(DockSite), new PropertyMetadata(null, changed));

    private static GridLength Length(int index)
        => index == 2 ? new GridLength(1, GridUnitType.Star) : index % 2 == 1 ? GridLength.Auto : new GridLength(0);

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var site = (DockSite)d;
        if (e.OldValue is INotifyCollectionChanged oldItems)
            oldItems.CollectionChanged -= site.OnItemsChanged;
        if (e.NewValue is INotifyCollectionChanged newItems)
            newItems.CollectionChanged += site.OnItemsChanged;
        site.Sync();
    }

    private static void OnLookChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var site = (DockSite)d;
        foreach (DockingWindow window in site._windows)
            site.Prepare(window);
    }

    private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Sync();

    /// <summary>Generates a window for each new item and removes the windows of items gone.</summary>
    private void Sync()
    {
        Sync(DocumentItemsSource, false);
        Sync(ToolItemsSource, true);
    }

    private void Sync(IEnumerable source, bool tools)
    {
        List<object> items = source?.Cast<object>().ToList() ?? new List<object>();
        foreach (DockingWindow window in _windows.Where(w => (w is ToolWindow) == tools && !items.Contains(w.DataContext)).ToList())
            Remove(window);
        foreach (object item in items.Where(i => !_windows.Any(w => (w is ToolWindow) == tools && Equals(w.DataContext, i))))
            Add(tools ? new ToolWindow() : new DocumentWindow(), item);
    }

    private void Add(DockingWindow window, object item)
    {
        window.DataContext = item;
        window.Content = item;
        Prepare(window);

        var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        title.SetBinding(TextBlock.TextProperty, new Binding(nameof(DockingWindow.Title)) { Source = window });
        var close = new Button { Content = "\u00D7", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0), Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
        close.SetBinding(VisibilityProperty, new Binding(nameof(DockingWindow.CanClose)) { Source = window, Converter = new BooleanToVisibilityConverter() });
        close.Click += (s, e) => window.Close();
        var header = new StackPanel { Orientation = Orientation.Horizontal, Children = { title, close } };
        window.Tab = new TabItem { Header = header, Content = window };
        window.Tab.PreviewMouseDown += (s, e) => window.Activate();

        window.Site = this;
        _windows.Add(window);
        Place(window);
        if (window.IsActive)
            OnIsActiveChanged(window);
    }

    /// <summary>Applies the selector and the container style; without a title from the style, the item's Title shows.</summary>
    private void Prepare(DockingWindow window)
    {
        bool tool = window is ToolWindow;
        window.ContentTemplateSelector = tool ? ToolItemTemplateSelector : DocumentItemTemplateSelector;
        window.ClearValue(DockingWindow.TitleProperty);
        window.Style = tool ? ToolItemContainerStyle : DocumentItemContainerStyle;
        if (DependencyPropertyHelper.GetValueSource(window, DockingWindow.TitleProperty).BaseValueSource == BaseValueSource.Default)
            window.SetBinding(DockingWindow.TitleProperty, "Title");
    }

    private void Remove(DockingWindow window)
    {
        if (!_windows.Remove(window))
            return;
        window.Host.Items.Remove(window.Tab);
        window.Host = null;
        window.Site = null;
        UpdateSides();
        if (_active != window && _active != null)
            return;
        // With no other window active, the document tab shown next becomes active once the closing is over.
        _active = null;
        Dispatcher.InvokeAsync(() =>
        {
            if (_active == null && _documents.SelectedItem is TabItem { Content: DockingWindow next })
                next.Activate();
        });
    }

    private void AddSide(Side side, Grid grid, int index, int splitterIndex)
    {
        bool columns = side is Side.Left or Side.Right;
        var tabs = new TabControl { TabStripPlacement = Dock.Bottom };
        var splitter = new GridSplitter
        {
            ResizeDirection = columns ? GridResizeDirection.Columns : GridResizeDirection.Rows,
            ResizeBehavior = GridResizeBehavior.PreviousAndNext,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };
        if (columns)
        {
            splitter.Width = 4;
            Grid.SetColumn(tabs, index);
            Grid.SetColumn(splitter, splitterIndex);
        }
        else
        {
            splitter.Height = 4;
            Grid.SetRow(tabs, index);
            Grid.SetRow(splitter, splitterIndex);
        }
        grid.Children.Add(tabs);
        grid.Children.Add(splitter);
        _sides[side] = (tabs, splitter, columns ? grid.ColumnDefinitions[index] : grid.RowDefinitions[index]);
        UpdateSides();
    }

    /// <summary>Shows a side (at its default size) only while it holds tools.</summary>
    private void UpdateSides()
    {
        foreach ((TabControl tabs, GridSplitter splitter, DefinitionBase size) in _sides.Values)
        {
            bool shown = tabs.Items.Count > 0;
            tabs.Visibility = splitter.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
            var length = new GridLength(shown ? SideSize : 0);
            if (size is RowDefinition row && shown != row.Height.Value > 0)
                row.Height = length;
            else if (size is ColumnDefinition column && shown != column.Width.Value > 0)
                column.Width = length;
        }
    }
}
