// Stand-in for Prism (not served by the package registry here), written from the app's callers.
// The WPF part of Prism.Services.Dialogs: hosts a registered dialog view in a window.
using System.Windows;
using System.Windows.Data;
using Unity;

namespace Prism.Services.Dialogs;

/// <summary>
/// Opens the view registered under a dialog name with its view model as DataContext, in a window
/// titled by the view model. The window closes when the view model raises RequestClose and allows
/// it (CanCloseDialog); the callback then gets that result, or ButtonResult.None when the window
/// was closed otherwise.
/// </summary>
public class DialogService : IDialogService
{
    private readonly IUnityContainer _container;

    public DialogService(IUnityContainer container)
    {
        _container = container;
    }

    public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
    {
        var view = (FrameworkElement)_container.Resolve<object>(name);
        var viewModel = _container.Resolve<IDialogAware>(name);
        view.DataContext = viewModel;

        var window = new Window
        {
            Content = view,
            SizeToContent = SizeToContent.WidthAndHeight,
            ResizeMode = ResizeMode.NoResize,
            ShowInTaskbar = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };
        var owner = Application.Current?.MainWindow;
        if (owner != null && owner.IsLoaded)
            window.Owner = owner;
        window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)) { Source = viewModel });

        IDialogResult result = null;
        Action<IDialogResult> requestClose = r =>
        {
            result = r;
            window.Close();
        };
        viewModel.RequestClose += requestClose;
        window.Closing += (_, e) => e.Cancel = !viewModel.CanCloseDialog();
        window.Closed += (_, _) =>
        {
            viewModel.RequestClose -= requestClose;
            viewModel.OnDialogClosed();
            window.Content = null;
            callback?.Invoke(result ?? new DialogResult());
        };

        viewModel.OnDialogOpened(parameters ?? new DialogParameters());
        window.ShowDialog();
    }
}
