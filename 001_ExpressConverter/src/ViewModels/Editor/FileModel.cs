/*
 * Wraps one text document for the editor: it loads the document from disk, picks syntax
 * highlighting from the file extension, writes it back, and reloads it when the file changes on
 * disk. OpenFile waits up to two seconds for the file to be ready, loads it into a fresh
 * EditorDocument and sets its language; on any failure it installs an empty document that still
 * carries the path. It then creates a FileWatcher for that path once, and that watcher's Create,
 * Change and Delete notifications run OpenFile again on the UI dispatcher. Save stops the watcher
 * around the write and restarts it afterwards. FilePath and Text have no storage of their own and
 * read through the current TextSource, so replacing the document changes both.
 */
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ExpressConverter.Common;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;

namespace ExpressConverter.ViewModels.Editor
{
    public class FileModel : BindableBase, IDisposable
    {
        private bool _isDisposed;

        /// <summary>
        /// When true, every watcher notification is ignored.
        /// </summary>
        private readonly bool _isSuppressChanges;

        private bool _isPhysicalFileExist;
        private FileWatcher _fileWatcher;
        /// <summary>
        /// Replaced by the lowercased extension of each successfully loaded file.
        /// </summary>
        public string CustomHighlightExt { get; set; } = ".xml";

        /// <summary>
        /// Becomes true after a successful load or save and false when a load fails.
        /// </summary>
        public bool IsPhysicalFileExist
        {
            get => _isPhysicalFileExist;
            private set
            {
                if (_isPhysicalFileExist == value)
                {
                    return;
                }

                _isPhysicalFileExist = value;
                RaisePropertyChanged();
            }
        }

        private EditorDocument _textSource = new EditorDocument();
        public EditorDocument TextSource
        {
            get => _textSource;
            set
            {
                if (_textSource == value)
                {
                    return;
                }

                // SetProperty raises the TextSource notification; the lines below then refresh the
                // values derived from the new document.
                SetProperty(ref _textSource, value);
                //isi nilai file path di FileModel
                if (_textSource != null)
                {
                    IsPhysicalFileExist = File.Exists(_textSource.FileName);
                    FilePath = _textSource.FileName;
                }
                else
                {
                    FilePath = "Empty Path";
                }
            }
        }

        public string FilePath
        {
            // Reads and writes the document's FileName, and is null while there is no document.
            get => _textSource?.FileName;
            private set
            {
                if (StringExtensions.EqualsIgnoreCase(_textSource?.FileName, value))
                {
                    return;
                }

                if (_textSource != null)
                {
                    _textSource.FileName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string Text
        {
            // Read from the current snapshot each time.
            get => _textSource?.CurrentSnapshot.Text;
            set
            {
                // Equal text skips SetText and the notification; with no document the notification
                // is still raised.
                if (string.Equals(_textSource?.CurrentSnapshot.Text, value))
                    return;
                _textSource?.SetText(value);
                RaisePropertyChanged();
            }
        }

        public FileWatcher FileWatcher
        {
            get => _fileWatcher;
            private set
            {
                if (_fileWatcher == value)
                {
                    return;
                }

                _fileWatcher = value;
                RaisePropertyChanged();
            }
        }

        public FileModel(string filepath)
        {
            // The watcher is cleared first so OpenFile creates one for this path.
            FileWatcher = null;
            OpenFile(filepath);
        }

        public FileModel()
        {
            FileWatcher = null;
        }

        /// <summary>
        /// Saves file using FilePath.
        /// </summary>
        public void Save()
        {
            // A null or empty FilePath makes Save(string) throw ArgumentNullException.
            Save(FilePath);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Handlers are detached before the watcher is disposed; Watcher_FileChanged also
                // checks _isDisposed for events already in flight.
                if (FileWatcher != null)
                {
                    FileWatcher.Changed -= Watcher_FileChanged;
                    FileWatcher.Created -= Watcher_FileChanged;
                    FileWatcher.Deleted -= Watcher_FileChanged;
                    FileWatcher.Dispose();
                }
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Saves file to specific filepath.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        private void Save(string filepath)
        {
            // Saving after Dispose throws ObjectDisposedException.
            ObjectDisposedException.ThrowIf(_isDisposed, nameof(FileModel));

            if (string.IsNullOrEmpty(filepath))
            {
                throw new ArgumentNullException(nameof(filepath), "[FileModel.Save]");
            }

            // The watcher is stopped before any disk change and restarted in the finally block.
            FileWatcher?.Stop();

            try
            {
                if (File.Exists(filepath))
                {
                    // An existing target is passed through FileSystemUtils.RemoveFileReadOnly
                    // before it is overwritten.
                    FileSystemUtils.RemoveFileReadOnly(filepath);
                }

                // Create the directory if needed
                string directory = Path.GetDirectoryName(filepath);
                // For example, saving to C:\work\out\a.xml creates C:\work\out when it is missing;
                // a root path yields a null directory and skips this.
                if (directory != null && !Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // FileMode.Create truncates an existing file, so its whole content is replaced
                // with Text.
                using (var stream = File.Open(filepath, FileMode.Create, FileAccess.Write))
                using (var fileWriter = new StreamWriter(stream, Encoding.Default))
                {
                    fileWriter.Write(Text);
                }

                // These flags change only after the write succeeds; if it throws, IsModified stays
                // true.
                IsPhysicalFileExist = true;

                if (TextSource != null)
                {
                    TextSource.IsModified = false;
                }
            }
            finally
            {
                // Restarted after a failed write too, so later changes are still seen.
                FileWatcher?.Start();
            }
        }

        private void OpenFile(string filepath)
        {
            try
            {
                // A missing file skips the wait; SpinUntil polls the check and returns false after
                // 2000 ms, and the IOException thrown then is caught below.
                if (File.Exists(filepath))
                {
                    // wait until the file is unlocked
                    if (!SpinWait.SpinUntil(() => FileSystemUtils.IsFileReady(filepath), 2000 /*milliseconds*/))
                    {
                        throw new IOException("File is still locked.");
                    }
                }

                // A null path loads nothing and leaves the current document in place.
                if (filepath != null)
                {
                    // A new document is created on every load, including reloads from the watcher,
                    // and its setter raises TextSource and refreshes IsPhysicalFileExist.
                    TextSource = new();
                    TextSource.LoadFile(filepath);
                    IsPhysicalFileExist = true;
                    // For example, "Report.XML" gives ".xml" and loads Xml.langdef; a file with no
                    // extension gets an empty string and takes the default case.
                    CustomHighlightExt = Path.GetExtension(filepath)?.ToLower(); //assign dengan lowercase ekstension file
                    LoadLanguage(CustomHighlightExt); // switch filetype
                }
            }
            catch (Exception)
            {
                //hapus file dalam editor
                TextSource = new EditorDocument { FileName = filepath };
                // Any exception, including the lock timeout, ends here with an empty document that
                // still holds the path.
                IsPhysicalFileExist = false;
            }

            // A blank path gets no watcher and returns before IsModified is reset.
            if (string.IsNullOrWhiteSpace(filepath))
            {
                return;
            }

            try
            {
                // The watcher is created once per FileModel, so reloads triggered by it reuse the
                // same one; a failure while creating it is swallowed and the file simply stays
                // unwatched.
                if (FileWatcher == null)
                {

                    // initiate filewatcher on editor opened file
                    FileWatcher = new FileWatcher(filepath);
                    FileWatcher.Changed += Watcher_FileChanged;
                    FileWatcher.Created += Watcher_FileChanged;
                    FileWatcher.Deleted += Watcher_FileChanged;
                    FileWatcher.StartWithPollPeriod(700);
                }
            }
            catch (Exception)
            {
            }

            // A freshly loaded or replaced document counts as unmodified, even after a failed
            // load.
            if (TextSource != null)
            {
                TextSource.IsModified = false;
            }
        }
        /// <summary>
        /// Matching is exact on the lowercase extension, and any other value falls back to
        /// Xml.langdef with no line commenter; each commenter is registered after the definition is
        /// loaded, so it lands on the newly assigned language.
        /// </summary>
        private void LoadLanguage(string extension = ".xml")
        {
            switch (extension)
            {
                case ".c":
                    LoadLanguageDefinitionFromFile("C.langdef");
                    break;
                case ".cs":
                    LoadLanguageDefinitionFromFile("CSharp.langdef");
                    TextSource?.Language.RegisterLineCommenter(new LineBasedLineCommenter() { StartDelimiter = "//" });
                    break;
                case ".cpp":
                    LoadLanguageDefinitionFromFile("Cpp.langdef");
                    break;
                case ".ini":
                    LoadLanguageDefinitionFromFile("IniFile.langdef");
                    break;
                case ".java":
                    LoadLanguageDefinitionFromFile("Java.langdef");
                    TextSource?.Language.RegisterLineCommenter(new LineBasedLineCommenter() { StartDelimiter = "//" });
                    break;
                case ".js":
                    LoadLanguageDefinitionFromFile("JavaScript.langdef");
                    TextSource?.Language.RegisterLineCommenter(new LineBasedLineCommenter() { StartDelimiter = "//" });
                    break;
                case ".pas":
                    LoadLanguageDefinitionFromFile("Pascal.langdef");
                    break;
                case ".sql":
                    LoadLanguageDefinitionFromFile("Sql.langdef");
                    break;
                case ".bas":
                    LoadLanguageDefinitionFromFile("VB.langdef");
                    TextSource?.Language.RegisterLineCommenter(new LineBasedLineCommenter() { StartDelimiter = "'" });
                    break;
                case ".vbs":
                    LoadLanguageDefinitionFromFile("VBScript.langdef");
                    break;
                case ".xaml":
                    LoadLanguageDefinitionFromFile("Xaml.langdef");
                    TextSource?.Language.RegisterLineCommenter(new RangeLineCommenter() { StartDelimiter = "<!--", EndDelimiter = "-->" });
                    break;
                case ".xml":
                    LoadLanguageDefinitionFromFile("Xml.langdef");
                    TextSource?.Language.RegisterLineCommenter(new RangeLineCommenter() { StartDelimiter = "<!--", EndDelimiter = "-->" });
                    break;
                default:
                    LoadLanguageDefinitionFromFile("Xml.langdef");
                    break;
            }
        }

        private void LoadLanguageDefinitionFromFile(string filename)
        {
            // For example, "C.langdef" is looked up as the embedded resource
            // ExpressConverter.Resources.Languages.C.langdef.
            using var stream = System.Reflection.Assembly.GetExecutingAssembly().
                GetManifestResourceStream($"ExpressConverter.Resources.Languages.{filename}");
            // A missing resource leaves the document's current language unchanged.
            if (stream is null) return;
            var lang = new SyntaxLanguageDefinitionSerializer().LoadFromStream(stream);
            if (lang != null && TextSource != null)
                TextSource.Language = lang;
        }

        private void Watcher_FileChanged(object sender, FileChangedEventArgs e)
        {
            if (_isDisposed)
            {
                return;
            }

            // Events are dropped after dispose, while changes are suppressed, for senders that are
            // not a FileWatcher, and when the arguments are null.
            if (_isSuppressChanges)
            {
                return;
            }

            if (!(sender is FileWatcher))
            {
                return;
            }

            if (e != null)
            {
                // prevent rename, security, and other change types from triggering info in standard configurations
                if (e.ChangeType.HasFlag(NotifyFiltersEx.Create)
                    || e.ChangeType.HasFlag(NotifyFiltersEx.Change)
                    || e.ChangeType.HasFlag(NotifyFiltersEx.Delete))
                {
                    // Invoke runs the reload synchronously on the UI thread, so the document is
                    // replaced there; with no current Application the event is ignored.
                    if (System.Windows.Application.Current?.Dispatcher != null)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() => { OpenFile(FilePath); });
                    }


                }
            }
        }
    }
}
