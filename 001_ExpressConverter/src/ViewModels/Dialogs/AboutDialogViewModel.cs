/*
 * View model of the About dialog for Prism's dialog service: a fixed title and product name, the
 * running assembly's version, and a command that closes with OK; opening and closing need no work.
 */
using System;
using System.Reflection;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace ExpressConverter.ViewModels.Dialogs
{
    /// <summary>
    /// About dialog: product title and version, and Close.
    /// </summary>
    public class AboutDialogViewModel : IDialogAware
    {
        public string Title => "About";

        public string ProductTitle => "Brivotra Express Converter";

        /// <summary>
        /// Reads the version of the assembly that holds this class; it is null if the assembly name
        /// carries none.
        /// </summary>
        public string Version => Assembly.GetExecutingAssembly().GetName().Version?.ToString();

        public DelegateCommand CloseCommand { get; }

        public event Action<IDialogResult> RequestClose;

        public AboutDialogViewModel()
        {
            CloseCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.OK)));
        }

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }
    }
}
