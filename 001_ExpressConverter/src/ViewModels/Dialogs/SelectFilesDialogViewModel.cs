using ExpressConverter.ViewModels.Documents;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ExpressConverter.ViewModels.Dialogs
{
    /// <summary>
    /// A list of file paths; the view's Add button picks files and hands them to AddPaths. OK
    /// returns the list as OpenFilesOptions under OptionsKey, Cancel returns nothing.
    /// </summary>
    public class SelectFilesDialogViewModel : BindableBase, IDialogAware
    {
        public const string OptionsKey = "OpenFilesOptions";

        public ObservableCollection<string> Paths { get; } = new ObservableCollection<string>();

        private string _selectedPath;
        public string SelectedPath
        {
            get { return _selectedPath; }
            set { SetProperty(ref _selectedPath, value); }
        }

        public DelegateCommand RemoveCommand { get; }
        public DelegateCommand OkCommand { get; }
        public DelegateCommand CancelCommand { get; }

        public string Title => "Select files";

        public event Action<IDialogResult> RequestClose;

        public SelectFilesDialogViewModel()
        {
            RemoveCommand = new DelegateCommand(() => Paths.Remove(SelectedPath));
            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel)));
        }

        public void AddPaths(IEnumerable<string> paths)
        {
            foreach (var path in paths)
            {
                if (!Paths.Contains(path))
                    Paths.Add(path);
            }
        }

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters != null && parameters.TryGetValue(OptionsKey, out OpenFilesOptions options) && options != null)
                AddPaths(options.SelectedPaths);
        }

        private void Ok()
        {
            var options = new OpenFilesOptions();
            options.SelectedPaths.AddRange(Paths);
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, new DialogParameters { { OptionsKey, options } }));
        }
    }
}
