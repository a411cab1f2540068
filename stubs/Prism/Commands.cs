// Stand-in for Prism (not served by the package registry here), written from the app's callers.
// Loads no WPF type: CanExecuteChanged is raised only when the owner asks for it.
using System.Windows.Input;

namespace Prism.Commands;

public abstract class DelegateCommandBase : ICommand
{
    // Handlers are called on the context the command was made on (the UI thread for view models).
    private readonly SynchronizationContext _context = SynchronizationContext.Current;

    public event EventHandler CanExecuteChanged;

    public void RaiseCanExecuteChanged()
    {
        var handler = CanExecuteChanged;
        if (handler == null)
            return;
        if (_context != null && _context != SynchronizationContext.Current)
            _context.Post(_ => handler(this, EventArgs.Empty), null);
        else
            handler(this, EventArgs.Empty);
    }

    bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

    void ICommand.Execute(object parameter) => Execute(parameter);

    protected abstract bool CanExecute(object parameter);

    protected abstract void Execute(object parameter);
}

public class DelegateCommand : DelegateCommandBase
{
    private readonly Action _execute;
    private readonly Func<bool> _canExecute;

    public DelegateCommand(Action execute, Func<bool> canExecute = null)
    {
        _execute = execute;
        _canExecute = canExecute ?? (() => true);
    }

    public void Execute() => _execute();

    public bool CanExecute() => _canExecute();

    protected override void Execute(object parameter) => Execute();

    protected override bool CanExecute(object parameter) => CanExecute();
}

public class DelegateCommand<T> : DelegateCommandBase
{
    private readonly Action<T> _execute;
    private readonly Func<T, bool> _canExecute;

    public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
    {
        _execute = execute;
        _canExecute = canExecute ?? (_ => true);
    }

    public void Execute(T parameter) => _execute(parameter);

    public bool CanExecute(T parameter) => _canExecute(parameter);

    protected override void Execute(object parameter) => Execute((T)parameter);

    protected override bool CanExecute(object parameter) => CanExecute((T)parameter);
}

/// <summary>
/// One command that runs all its registered commands. It can execute when every registered command
/// can execute and there is at least one.
/// </summary>
public class CompositeCommand : ICommand
{
    private readonly List<ICommand> _commands = new();

    public event EventHandler CanExecuteChanged;

    public IList<ICommand> RegisteredCommands => _commands.ToList();

    public virtual void RegisterCommand(ICommand command)
    {
        _commands.Add(command);
        command.CanExecuteChanged += OnRegisteredCommandChanged;
        OnRegisteredCommandChanged(this, EventArgs.Empty);
    }

    public virtual void UnregisterCommand(ICommand command)
    {
        if (!_commands.Remove(command))
            return;
        command.CanExecuteChanged -= OnRegisteredCommandChanged;
        OnRegisteredCommandChanged(this, EventArgs.Empty);
    }

    public virtual bool CanExecute(object parameter)
    {
        bool any = false;
        foreach (var command in RegisteredCommands)
        {
            if (!command.CanExecute(parameter))
                return false;
            any = true;
        }
        return any;
    }

    public virtual void Execute(object parameter)
    {
        foreach (var command in RegisteredCommands)
        {
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }

    private void OnRegisteredCommandChanged(object sender, EventArgs e)
        => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
