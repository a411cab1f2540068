// Stand-in for Prism (not served by the package registry here), written from the app's callers.
// Loads no WPF type; the dialog window is made in DialogService.cs.
using System.Collections;

namespace Prism.Services.Dialogs;

public interface IDialogService
{
    void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
}

public static class IDialogServiceExtensions
{
    public static void ShowDialog(this IDialogService dialogService, string name)
        => dialogService.ShowDialog(name, new DialogParameters(), null);
}

public interface IDialogParameters
{
    void Add(string key, object value);

    bool ContainsKey(string key);

    T GetValue<T>(string key);

    bool TryGetValue<T>(string key, out T value);
}

public class DialogParameters : IDialogParameters, IEnumerable<KeyValuePair<string, object>>
{
    private readonly Dictionary<string, object> _values = new();

    public void Add(string key, object value) => _values[key] = value;

    public bool ContainsKey(string key) => _values.ContainsKey(key);

    /// <summary>The value under the key, or the default of <typeparamref name="T"/> when there is none of that type.</summary>
    public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

    public bool TryGetValue<T>(string key, out T value)
    {
        if (_values.TryGetValue(key, out var stored) && stored is T typed)
        {
            value = typed;
            return true;
        }
        value = default;
        return false;
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public enum ButtonResult
{
    None = 0,
    OK = 1,
    Cancel = 2,
    Abort = 3,
    Retry = 4,
    Ignore = 5,
    Yes = 6,
    No = 7
}

public interface IDialogResult
{
    ButtonResult Result { get; }

    IDialogParameters Parameters { get; }
}

public class DialogResult : IDialogResult
{
    public DialogResult()
    {
    }

    public DialogResult(ButtonResult result)
    {
        Result = result;
    }

    public DialogResult(ButtonResult result, IDialogParameters parameters)
    {
        Result = result;
        Parameters = parameters ?? new DialogParameters();
    }

    public ButtonResult Result { get; }

    public IDialogParameters Parameters { get; } = new DialogParameters();
}

/// <summary>The view model of a dialog: it is told when the dialog opens and closes and asks to close it.</summary>
public interface IDialogAware
{
    bool CanCloseDialog();

    void OnDialogClosed();

    void OnDialogOpened(IDialogParameters parameters);

    string Title { get; }

    event Action<IDialogResult> RequestClose;
}
