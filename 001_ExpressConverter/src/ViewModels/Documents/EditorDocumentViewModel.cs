/*
 * Wraps one file path as an editor document: the constructor rejects blank paths, puts the path
 * into a one-element FileModel array, and passes that array to a new EditorFilesViewerViewModel,
 * which SourceFiles exposes to bindings.
 */
using ExpressConverter.ViewModels.Common;
using ExpressConverter.ViewModels.Editor;
using System;

namespace ExpressConverter.ViewModels.Documents
{
    public class EditorDocumentViewModel : DocumentItemViewModel
    {
        private EditorFilesViewerViewModel _sourceFiles = null;
        public EditorFilesViewerViewModel SourceFiles
        {
            get { return this._sourceFiles; }
            private set
            {
                // Comparing references first means assigning the same viewer instance again raises
                // no SourceFiles change notification.
                if (this._sourceFiles != value)
                {
                    this._sourceFiles = value;
                    this.NotifyPropertyChanged("SourceFiles");
                }
            }
        }


        public EditorDocumentViewModel(string filepath)
        {
            if (string.IsNullOrWhiteSpace(filepath))
                throw new ArgumentException("Invalid file path.", nameof(filepath));

            var files = new[] { new FileModel(filepath) };

            this.SourceFiles = new EditorFilesViewerViewModel(files, null);
        }
    }
}
