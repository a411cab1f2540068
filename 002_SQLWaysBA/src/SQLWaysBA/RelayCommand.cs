using System;
using System.Diagnostics;
using System.Windows.Input;

namespace SQLWaysBA
{
    /// <summary>
    /// Describes a command that can relay its functionality to other
    /// objects by invoking delegates. The default return value for the
    /// CanExecute method is 'true'.
    /// </summary>
    /// <remarks>This class allows you to use RoutedCommands as Commands for
    /// View Models, without having to derive new classes.</remarks>
    class RelayCommand : ICommand
    {
        #region Fields

        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Creates a new command that can always execute.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        #endregion // Constructors

        #region Events

        /// <summary>
        /// WPF raises RequerySuggested on its own triggers, so CanExecute is re-queried without
        /// manual notification.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion

        #region ICommand Members

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always enabled.
            return canExecute == null ? true : canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // A null execute delegate throws here, because the constructor does not check it.
            execute(parameter);
        }

        #endregion // ICommand Members
    }
}
