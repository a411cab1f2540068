/*
 * Keeps the set of files open in one editor view, which of them is active, and whether the shown
 * document has unsaved edits, and exposes commands to save. The constructor copies the given files
 * into a private observable collection and makes the first one active; Files wraps that collection
 * read-only. SaveCommand saves only the active file and reports any error in a message box, while
 * Save() walks every file and lets exceptions propagate. DocumentIsModifiedChangedCommand copies a
 * document's IsModified flag into IsDirty. Dispose disposes each file once.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ExpressConverter.Common;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ExpressConverter.ViewModels.Editor
{
    public class EditorFilesViewerViewModel : BindableBase, IDisposable
    {
        private bool _isDisposed;

        private readonly ObservableCollection<FileModel> _files;
        private ReadOnlyObservableCollection<FileModel> _filesReadonly;

        private bool _isDirty;

        public ReadOnlyObservableCollection<FileModel> Files
        {
            get
            {
                // The wrapper is built on first read and cached, so every binding gets one
                // instance that follows later changes to _files.
                if (_filesReadonly == null && _files != null)
                {
                    _filesReadonly = new ReadOnlyObservableCollection<FileModel>(_files);
                }
                return _filesReadonly;
            }
        }

        public FileModel ActiveFile
        {
            get => _activeFile;
            set
            {
                // The same reference returns before validation, so re-setting the current file
                // never throws.
                if (_activeFile == value)
                {
                    return;
                }

                // Only a non-null member of the list can become active; anything else throws
                // FileNotFoundException.
                if (_files is null || value is null || !_files.Contains(value))
                {
                    throw new FileNotFoundException("Specified file does not exist in FilesViewModel");
                }

                _activeFile = value;
                RaisePropertyChanged();
            }
        }

        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (_isDirty == value)
                {
                    return;
                }

                _isDirty = value;
                RaisePropertyChanged();
            }
        }

        public bool HasFiles => _files?.Count > 0;
        public bool HasMultipleFiles => _files?.Count > 1;

        public IApplicationCommands ApplicationCommands { get; private set; }
        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand<EditorDocument> DocumentIsModifiedChangedCommand { get; private set; }

        /// <summary>
        /// Chaining with nulls gives an empty file list and no application commands object.
        /// </summary>
        public EditorFilesViewerViewModel() : this(null, null) { }

        /// <summary>
        /// This placeholder is replaced by the first file when the list is non-empty; with an empty
        /// list ActiveFile stays a standalone FileModel that is not in Files.
        /// </summary>
        private FileModel _activeFile = new FileModel();

        public EditorFilesViewerViewModel(IEnumerable<FileModel> files, IApplicationCommands applicationCommands)
        {
            // The sequence is copied, so later changes to the caller's collection are not seen
            // here.
            _files = files != null ? new ObservableCollection<FileModel>(files) : new ObservableCollection<FileModel>();

            if (_files.Count > 0)
            {
                _activeFile = _files[0];
            }

            ApplicationCommands = applicationCommands;
            CreateCommands();
        }

        /// <summary>
        /// Saves the modified files.
        /// </summary>
        public void Save()
        {
            if (_files != null)
            {
                foreach (var f in _files)
                {
                    // A file is skipped if it has no document, is unmodified, or has a blank path;
                    // an exception from one file stops the loop before the remaining files.
                    if (f.TextSource is not null && f.TextSource.IsModified && !string.IsNullOrWhiteSpace(f.FilePath))
                    {
                        f.Save();
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void CreateCommands()
        {
            SaveCommand = new DelegateCommand(Save_Executed);
            DocumentIsModifiedChangedCommand = new DelegateCommand<EditorDocument>(DocumentIsModifiedChanged);
        }

        private void DocumentIsModifiedChanged(EditorDocument param)
        {
            // A null document counts as clean.
            if (param != null)
            {
                IsDirty = param.IsModified;
            }
            else
            {
                IsDirty = false;
            }
        }

        private void Save_Executed()
        {
            try
            {
                // A blank path skips the save silently.
                if (ActiveFile != null && !string.IsNullOrWhiteSpace(ActiveFile.FilePath))
                {
                    ActiveFile.Save();
                }
            }
            catch (Exception e)
            {
                // The file stays modified and the user is told that it was not saved.
                System.Windows.MessageBox.Show(e.Message, "Save", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // Each file is disposed only when disposing is true; the flag is set either way, so a
            // second call does nothing.
            if (_files != null)
            {
                foreach (var f in _files)
                {
                    if (disposing)
                    {
                        f.Dispose();
                    }
                }
            }

            _isDisposed = true;
        }
    }
}
