/*
 * Extends the output panel with a read-only text document that holds output, a text-wrapping
 * switch and a command that empties that document. Both properties raise change notifications only
 * when the value actually changes.
 */
using ActiproSoftware.Text.Implementation;
using ExpressConverter.ViewModels.Documents;
using Prism.Commands;

namespace ExpressConverter.ViewModels.Panels
{
    public class OutputPanelWindowViewModel : OutputPanelViewModel
    {
        private EditorDocument _outputSource;
        public EditorDocument OutputSource
        {
            get { return _outputSource; }
            private set
            {
                // Assigning the same instance again raises no notification.
                if (_outputSource == value)
                    return;
                _outputSource = value;
                NotifyPropertyChanged(nameof(OutputSource));
            }
        }

        private bool _isTextWrappingEnabled;
        public bool IsTextWrappingEnabled
        {
            get { return _isTextWrappingEnabled; }
            set
            {
                if (_isTextWrappingEnabled == value)
                    return;
                _isTextWrappingEnabled = value;
                NotifyPropertyChanged(nameof(IsTextWrappingEnabled));
            }
        }

        public OutputPanelWindowViewModel()
        {
            Title = "Output";
            OutputSource = new EditorDocument();
            OutputSource.IsReadOnly = true;
        }

        #region Commands
        private DelegateCommand _cmdClear;
        public DelegateCommand ClearCmd
        {
            // Created on the first read and reused afterwards, so bindings always see one command
            // instance.
            get { return _cmdClear ?? (_cmdClear = new DelegateCommand(Clear)); }
        }
        #endregion

        private void Clear()
        {
            // Guards the case where OutputSource is null, even though the constructor always sets
            // it.
            if (OutputSource != null)
            {
                OutputSource.Text = string.Empty;
            }
        }
    }
}
