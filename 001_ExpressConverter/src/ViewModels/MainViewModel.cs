/*
 * Serves as the main window's view model. On construction it starts a background worker that
 * refreshes license data, then builds the commands the window binds to. When the loaded command
 * fires, it creates the per-user folders under Documents and opens a first quick-conversion
 * document in the main docking region. It also hooks that region's active-view changes so Close,
 * Open and Save are re-queried. Those three commands act on the first active view in the region,
 * and only when it is a document; other commands add documents, show dialogs, activate a
 * container-resolved view or close documents with their windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Docking;
using ExpressConverter.Common;
using ExpressConverter.ViewModels.Common;
using ExpressConverter.ViewModels.Dialogs;
using ExpressConverter.ViewModels.Dialogs.License;
using ExpressConverter.ViewModels.Documents;
using ExpressConverter.ViewModels.Panels;
using Unity;
using ExpressConverter.Interfaces;
using ExpressConverter.Views.Panels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Newtonsoft.Json;

using Prism.Unity;

namespace ExpressConverter.ViewModels
{
    public class MainViewModel : BindableBase
    {
        #region Property and fields
        /// <summary>
        /// Runs DoWork_Handler once, started from the constructor, so license data loads off the UI
        /// thread while the window is built; progress and cancellation are enabled, but nothing in
        /// this class reports or cancels.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker;
        private readonly IUnityContainer container;
        private readonly IRegionManager regionManager;
        private readonly IDialogService _dialogService;

        private string title = "";
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Stays empty until WindowLoaded sets it, so a quick-conversion document created earlier
        /// receives an empty project folder.
        /// </summary>
        private string QuickProjectsDirectory { get; set; } = string.Empty;

        private string UserDirectory { get; set; } = string.Empty;

        private string SettingsDirectory { get; set; } = string.Empty;

        private const string ConversionToolName = "SQLWays.exe";

        /// <summary>
        /// Semicolon-separated search list for the conversion tool; a relative entry is combined
        /// with the executable's directory, so the single entry ..\ means the folder above it.
        /// </summary>
        private const string ConversionToolPaths =
            @"..\";


        /// <summary>
        /// Name of the docking region that holds every document and view this class adds, activates
        /// or closes.
        /// </summary>
        public const string MainDockSiteRegionName = "MainRegion";

        public LicenseInfoDialogViewModel LicenseInfoDialog { get; set; }

        private IApplicationCommands _applicationCommands;
        private IDispatcherService _dispatcher;
        #endregion

        public OutputPanelWindowViewModel OutputWindow { get; private set; }

        public IApplicationCommands ApplicationCommands
        {
            get { return _applicationCommands; }
            set { SetProperty(ref _applicationCommands, value); }
        }

        public IDispatcherService Dispatcher
        {
            get
            {
                return _dispatcher;
            }
            set
            {
                // Rejects null with ArgumentNullException and keeps the previous dispatcher.
                System.ArgumentNullException.ThrowIfNull(value, nameof(value));
                _dispatcher = value;
            }
        }

        public MainViewModel(IUnityContainer container, IRegionManager regionManager, IDialogService dialogService, IApplicationCommands applicationCommands)
        {
            this.container = container;
            this.regionManager = regionManager;
            _dialogService = dialogService;

            // Created before the worker starts so DoWork_Handler finds a non-null model to
            // refresh.
            LicenseInfoDialog = new LicenseInfoDialogViewModel(_dialogService);

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += DoWork_Handler;

            // A freshly built worker is never busy, so this check always passes and the license
            // refresh starts here.
            if (!_backgroundWorker.IsBusy)
            {
                _backgroundWorker.RunWorkerAsync();
            }

            ApplicationCommands = applicationCommands;
            Title = "Brivotra Express Converter";
            CreateCommands();
        }

        public ICommand ActivateOutputPanelCommand { get; private set; }
        public ICommand ShowDialogCommand { get; private set; }
        public ICommand NewQuickConversionCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }
        public ICommand LicenseInfoCommand { get; private set; }
        public ICommand WindowLoadedCommand { get; private set; }
        public ICommand DockSiteWindowsClosingCmd { get; private set; }
        public ICommand WindowClosingCommand { get; private set; }
        public DelegateCommand OpenFilesCommand { get; private set; }
        public DelegateCommand SaveActiveFileCommand { get; private set; }
        public ICommand OpenEditorDocumentCommand { get; private set; }

        private static string GetExecutablePath()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().Location;
        }

        private static string GetExecutableDirectory()
        {
            return Path.GetDirectoryName(GetExecutablePath());
        }

        /// <summary>
        /// Tries each search entry in order and returns the first path where the tool file exists,
        /// or null when none does. Example: with the executable in C:\App\bin, the entry ..\ gives
        /// C:\App\bin\..\ plus the tool name, which File.Exists resolves inside C:\App.
        /// </summary>
        public static string GetConverterToolPath(string nameConversionTool = ConversionToolName)
        {
            if (!string.IsNullOrEmpty(ConversionToolPaths))
            {
                string[] splittedPaths = ConversionToolPaths.Split(';');

                foreach (string path in splittedPaths)
                {
                    string convertorPath;

                    if (Path.IsPathRooted(path))
                    {
                        convertorPath = Path.Combine(path.Trim(new char[] { ' ', '/', '\\' }), nameConversionTool);
                    }
                    else
                    {
                        // GetDirectoryName returns null for a root path, so ?? "" keeps
                        // Path.Combine from receiving null.
                        convertorPath = Path.Combine(GetExecutableDirectory() ?? "", path, nameConversionTool);
                    }

                    if (File.Exists(convertorPath))
                    {
                        return convertorPath;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs on a thread-pool thread and refreshes license info, then the wait state, on the
        /// shared LicenseInfoDialog model.
        /// </summary>
        private void DoWork_Handler(object sender, DoWorkEventArgs args)
        {
            if (LicenseInfoDialog != null)
            {
                LicenseInfoDialog.UpdateLicenseInfo();
                LicenseInfoDialog.UpdateWait();
            }
        }

        /// <summary>
        /// Bound to the window's loaded command, so the folders exist before the first document
        /// gets its project path.
        /// </summary>
        private void WindowLoaded()
        {
            string documentsFolder = FileSystemUtils.GetUserDocuments();
            UserDirectory = Path.Combine(documentsFolder, "Brivotra\\ExpressConverter");
            SettingsDirectory = Path.Combine(UserDirectory, "Settings");
            QuickProjectsDirectory = Path.Combine(UserDirectory, "Projects");

            // CreateDirectory also builds missing parents, and each Exists check leaves folders
            // from earlier runs untouched.
            if (!Directory.Exists(UserDirectory))
                Directory.CreateDirectory(UserDirectory);

            if (!Directory.Exists(SettingsDirectory))
                Directory.CreateDirectory(SettingsDirectory);

            if (!Directory.Exists(QuickProjectsDirectory))
                Directory.CreateDirectory(QuickProjectsDirectory);


            var doc = new QuickConversionDocumentViewModel(this, QuickProjectsDirectory, _dialogService, regionManager, ApplicationCommands)
            {
                IsActive = true
            };
            // The handler is attached before Add and Activate so the first activation already
            // refreshes Close, Open and Save.
            var reg = regionManager.Regions[MainDockSiteRegionName];
            // Close, Open and Save depend on the active view, so they are re-queried whenever it changes.
            reg.ActiveViews.CollectionChanged += (s, e) =>
            {
                CloseCommand.RaiseCanExecuteChanged();
                OpenFilesCommand.RaiseCanExecuteChanged();
                SaveActiveFileCommand.RaiseCanExecuteChanged();
            };
            reg.Add(doc);
            reg.Activate(doc);

            // OutputWindow stays null until this point, after the first document is shown.
            OutputWindow = container.Resolve<OutputPanelWindowViewModel>();
        }

        /// <summary>
        /// Closes every document in the dock site when the window closes.
        /// </summary>
        private void WindowClosing(DockSite sender)
        {
            foreach (var doc in sender.Documents)
                doc.Close();
        }

        /// <summary>
        /// Each quick conversion document in the closing batch is closed.
        /// </summary>
        private void DockSiteWindowsClosing(DockingWindowsEventArgs e)
        {
            // Windows whose DataContext is not a quick-conversion document are skipped by the as
            // cast.
            foreach (var window in e.Windows)
            {
                (window.DataContext as QuickConversionDocumentViewModel)?.CloseDocument();
            }
        }

        private void CreateCommands()
        {
            // The parameter must be a Type, or null, which ActivateView ignores; any other object
            // makes the cast throw InvalidCastException.
            ActivateOutputPanelCommand = new DelegateCommand<object>(param =>
            {
                ActivateView((Type)param);
            });
            ShowDialogCommand = new DelegateCommand(ShowDialog);
            NewQuickConversionCommand = new DelegateCommand(NewQuickConversionDocument);
            // Typed as DelegateCommand rather than ICommand so other methods can call
            // RaiseCanExecuteChanged on it.
            CloseCommand = new DelegateCommand(Close_Execute, Close_CanExecute);
            LicenseInfoCommand = new DelegateCommand(LicenseInfoClick);
            WindowLoadedCommand = new DelegateCommand(WindowLoaded);
            WindowClosingCommand = new DelegateCommand<DockSite>(WindowClosing);
            DockSiteWindowsClosingCmd = new DelegateCommand<DockingWindowsEventArgs>(DockSiteWindowsClosing);
            // Open and Save share Close_CanExecute, so they are enabled only while the active view
            // is a document; every change of the region's active views refreshes that state.
            OpenFilesCommand = new DelegateCommand(OpenFiles_Execute, Close_CanExecute);
            SaveActiveFileCommand = new DelegateCommand(SaveActiveFile_Execute, Close_CanExecute);
            OpenEditorDocumentCommand = new DelegateCommand(OpenEditorDocument);
        }

        private void LicenseInfoClick()
        {
            // Passes the current license model under the same key the callback reads; if the
            // result carries that key, the returned model replaces LicenseInfoDialog.
            _dialogService.ShowDialog("LicenseInfoDialog", new DialogParameters { { "LicenseInfoDialog", LicenseInfoDialog } }, result =>
            {
                if (result.Parameters.ContainsKey("LicenseInfoDialog") && LicenseInfoDialog != null)
                {
                    LicenseInfoDialog = result.Parameters.GetValue<LicenseInfoDialogViewModel>("LicenseInfoDialog");
                }
            });
        }

        private void SaveActiveFile_Execute()
        {
            // First throws when the region has no active view; CanExecute prevents that, as every
            // change of the region's active views re-queries it.
            var selActiveItem = regionManager.Regions[MainDockSiteRegionName].ActiveViews.First();
            if (selActiveItem is QuickConversionDocumentViewModel document)
            {
                document.SourceFiles?.Save();
                document.ResultFiles?.Save();
            }
        }

        private void OpenFiles_Execute()
        {
            // Like Save, this relies on CanExecute to guarantee an active view; a document that is
            // not a quick conversion is ignored.
            var selActiveItem = regionManager.Regions[MainDockSiteRegionName].ActiveViews.First();
            if (selActiveItem is QuickConversionDocumentViewModel document)
            {
                document.OpenFilesCmd?.Execute();
            }
        }

        /// <summary>
        /// Only the first active view is closed. Deactivating it before removal changes the
        /// region's active views, which fires the handler hooked in WindowLoaded.
        /// </summary>
        private void Close_Execute()
        {
            var activeRegion = regionManager.Regions[MainDockSiteRegionName];
            var closeView = activeRegion.ActiveViews.First();
            activeRegion.Deactivate(closeView);
            activeRegion.Remove(closeView);
            // As when its window closes: a quick conversion document also drops its handlers and viewers.
            (closeView as QuickConversionDocumentViewModel)?.CloseDocument();
            // Refreshes Close directly, since the active-views handler exists only after
            // WindowLoaded has run.
            CloseCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// True only when the region has at least one active view and the first of them is a
        /// DocumentItemViewModel.
        /// </summary>
        private bool Close_CanExecute()
        {
            var activeRegion = regionManager.Regions[MainDockSiteRegionName];
            return activeRegion.ActiveViews.Any() && (activeRegion.ActiveViews.First() is DocumentItemViewModel);
        }

        /// <summary>
        /// Unlike WindowLoaded, the new document is only added with IsActive set; the region's
        /// Activate is not called.
        /// </summary>
        private void NewQuickConversionDocument()
        {
            var doc = new QuickConversionDocumentViewModel(this, QuickProjectsDirectory, _dialogService, regionManager, ApplicationCommands)
            {
                IsActive = true
            };
            regionManager.Regions[MainDockSiteRegionName].Add(doc);
            CloseCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Opens one file in a single-file editor document.
        /// </summary>
        private void OpenEditorDocument()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            // ShowDialog returns a nullable bool, so both cancel (false) and null skip opening.
            if (dialog.ShowDialog() == true)
                regionManager.Regions[MainDockSiteRegionName].Add(new EditorDocumentViewModel(dialog.FileName) { Title = Path.GetFileName(dialog.FileName), IsActive = true });
        }

        private void ShowDialog()
        {
            _dialogService.ShowDialog("AboutDialog");
        }

        /// <summary>
        /// Resolves the view model from the container, adds it to the main region only when that
        /// instance is not already there, then activates it; whether repeated calls reuse one panel
        /// depends on how the container registers the type.
        /// </summary>
        void ActivateView(Type viewModelType)
        {
            if (viewModelType == null)
                return;

            var viewModel = container.Resolve(viewModelType);
            var reg = regionManager.Regions[MainDockSiteRegionName];

            if (!reg.Views.Contains(viewModel))
                reg.Add(viewModel);

            reg.Activate(viewModel);
        }
    }
}
