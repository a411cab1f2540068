using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Input;
using FileDownloader;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SQLWaysBA.Views;

namespace SQLWaysBA.ViewModels
{
	/// <summary>
	/// The centre of every page: holds the pages, follows the engine from detect to apply and
	/// shows the page each step leads to. Pages are made on first use, on the UI thread.
	/// </summary>
	public class RootViewModel : PropertyNotifyBase
	{
		private ICommand closeCommand;
		private Tuple<InstallationState, int> state;
		private string errorDescription;
		private object currentView;
		private bool exitEnabled;
		private bool installed;
		private int cacheVerifyRetries;
		private CompletedState downloadState;

		private InstallView installView;
		private ChooseProductsView chooseProductsView;
		private RegistrationView registrationView;
		private MaintenanceView maintenanceView;
		private ProgressView progressView;

		public RootViewModel()
		{
			this.State = Tuple.Create(InstallationState.Initializing, 0);
			this.ExitEnabled = true;
			this.Title = SQLWaysBootstrapper.Model.BundleInfo.BundleAttributes.DisplayName;

			this.InstallationViewModel = new InstallationViewModel(this);
			this.ChooseProductsViewModel = new ChooseProductsViewModel(this);
			this.RegistrationViewModel = new RegistrationViewModel(this);
			this.MaintenanceViewModel = new MaintenanceViewModel(this);
			this.ProgressViewModel = new ProgressViewModel(this);
			this.FinishViewModel = new FinishViewModel(this);

			this.FileDownloader = new Downloader();
			this.FileDownloader.DownloadProgress += this.ProgressViewModel.OnDownloadProgress;
			this.FileDownloader.DownloadComplete += this.DownloadComplete;

			BootstrapperApplication bootstrapper = SQLWaysBootstrapper.Model.Bootstrapper;
			bootstrapper.DetectBegin += this.DetectBegin;
			bootstrapper.DetectComplete += this.DetectComplete;
			bootstrapper.PlanBegin += this.PlanBegin;
			bootstrapper.PlanComplete += this.PlanComplete;
			bootstrapper.ApplyBegin += this.ApplyBegin;
			bootstrapper.ApplyComplete += this.ApplyComplete;
			bootstrapper.ResolveSource += this.ResolveSource;
			bootstrapper.CacheVerifyComplete += this.CacheVerifyComplete;
		}

		public string Title { get; private set; }

		public IntPtr ViewWindowHandle { get; set; }

		public Downloader FileDownloader { get; private set; }

		/// <summary>
		/// The package or container whose payload is being downloaded.
		/// </summary>
		public string DownloadedPackage { get; private set; }

		/// <summary>
		/// Set once the user confirms a cancel; the engine callbacks then answer Cancel.
		/// </summary>
		public bool Canceled { get; set; }

		public InstallationViewModel InstallationViewModel { get; private set; }
		public ChooseProductsViewModel ChooseProductsViewModel { get; private set; }
		public RegistrationViewModel RegistrationViewModel { get; private set; }
		public MaintenanceViewModel MaintenanceViewModel { get; private set; }
		public ProgressViewModel ProgressViewModel { get; private set; }
		public FinishViewModel FinishViewModel { get; private set; }

		public InstallView InstallView
		{
			get { return this.installView ?? (this.installView = new InstallView(this.InstallationViewModel)); }
		}

		public ChooseProductsView ChooseProductsView
		{
			get { return this.chooseProductsView ?? (this.chooseProductsView = new ChooseProductsView(this.ChooseProductsViewModel)); }
		}

		public RegistrationView RegistrationView
		{
			get { return this.registrationView ?? (this.registrationView = new RegistrationView(this.RegistrationViewModel)); }
		}

		public MaintenanceView MaintenanceView
		{
			get { return this.maintenanceView ?? (this.maintenanceView = new MaintenanceView(this.MaintenanceViewModel)); }
		}

		public ProgressView ProgressView
		{
			get { return this.progressView ?? (this.progressView = new ProgressView(this.ProgressViewModel)); }
		}

		public object CurrentView
		{
			get { return this.currentView; }
			set
			{
				this.currentView = value;
				this.OnPropertyChanged("CurrentView");
			}
		}

		/// <summary>
		/// The installation state and the engine status that led to it.
		/// </summary>
		public Tuple<InstallationState, int> State
		{
			get { return this.state; }
			set
			{
				this.state = value;
				this.OnPropertyChanged("State");
			}
		}

		public string ErrorDescription
		{
			get { return this.errorDescription; }
			set
			{
				this.errorDescription = value;
				this.OnPropertyChanged("ErrorDescription");
			}
		}

		public bool ExitEnabled
		{
			get { return this.exitEnabled; }
			set
			{
				this.exitEnabled = value;
				this.OnPropertyChanged("ExitEnabled");
			}
		}

		public ICommand CloseCommand
		{
			get
			{
				return this.closeCommand ?? (this.closeCommand = new RelayCommand(param => SQLWaysBootstrapper.View.Close(), param => this.ExitEnabled));
			}
		}

		private void DetectBegin(object sender, DetectBeginEventArgs e)
		{
			this.installed = e.Installed;
		}

		/// <summary>
		/// A full UI shows the licence page, or the maintenance page when the bundle is installed;
		/// any other display plans the command line's action at once.
		/// </summary>
		private void DetectComplete(object sender, DetectCompleteEventArgs e)
		{
			if (!Hresult.Succeeded(e.Status))
			{
				this.Fail(e.Status);
			}
			else
			{
				this.State = Tuple.Create(this.installed ? InstallationState.DetectedPresent : InstallationState.DetectedAbsent, e.Status);
				if (Display.Full == SQLWaysBootstrapper.Model.Command.Display)
				{
					this.ShowFirstPage();
				}
				else
				{
					SQLWaysBootstrapper.Plan(SQLWaysBootstrapper.Model.Command.Action);
				}
			}
		}

		/// <summary>
		/// Each product's choice goes back to the variable it was read from before any package is
		/// planned, so the bundle's conditions install only what was chosen. Product 04 has none.
		/// </summary>
		private void PlanBegin(object sender, PlanBeginEventArgs e)
		{
			SetProductVariable("IsEnabledDMWizard", this.ChooseProductsViewModel.Product01Chosen);
			SetProductVariable("IsEnabledAMWizard", this.ChooseProductsViewModel.Product02Chosen);
			SetProductVariable("IsEnabledAssessmentWizard", this.ChooseProductsViewModel.Product03Chosen);
			SetProductVariable("IsEnabledExpressConverter", this.ChooseProductsViewModel.Product05Chosen);
		}

		private void PlanComplete(object sender, PlanCompleteEventArgs e)
		{
			if (!Hresult.Succeeded(e.Status))
			{
				this.Fail(e.Status);
			}
			else
			{
				SQLWaysBootstrapper.Model.Engine.Apply(this.ViewWindowHandle);
				this.ShowProgressPage();
			}
		}

		private void ApplyBegin(object sender, ApplyBeginEventArgs e)
		{
			this.State = Tuple.Create(InstallationState.Applying, 0);
		}

		/// <summary>
		/// The progress page shows the finish page; without a full UI the dispatcher ends here,
		/// so Run tells the engine to quit.
		/// </summary>
		private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
		{
			SQLWaysBootstrapper.Model.Result = this.Canceled ? (int)Error.UserCancelled : e.Status;
			if (Hresult.Succeeded(e.Status))
			{
				this.State = Tuple.Create(InstallationState.Applied, e.Status);
			}
			else
			{
				this.ErrorDescription = ErrorHandler.GetErrorDescription((uint)e.Status);
				this.State = Tuple.Create(InstallationState.Failed, e.Status);
			}

			if (Display.Full != SQLWaysBootstrapper.Model.Command.Display)
			{
				this.Shutdown();
			}
		}

		/// <summary>
		/// The payload is not beside the bundle: it is downloaded from the mirrors, then the engine
		/// is told to look again. When no mirror has it, the engine downloads it from the bundle's
		/// own download source, if the payload has one; a cancel meanwhile ends as a user cancel.
		/// </summary>
		private void ResolveSource(object sender, ResolveSourceEventArgs e)
		{
			StringCollection uris = BrivotraUrisWrapper.GetUris();
			UrisWrapper.GetUris<ServersUris>(ref uris);
			string fileName = Path.GetFileName(e.LocalSource);
			this.DownloadedPackage = e.PackageOrContainerId;

			foreach (string uri in uris)
			{
				if (this.Canceled)
				{
					e.Result = Result.Cancel;
					return;
				}

				this.downloadState = CompletedState.Failed;
				this.FileDownloader.Download(uri + fileName, e.LocalSource);
				if (CompletedState.Succeeded == this.downloadState)
				{
					e.Result = Result.Retry;
					return;
				}
			}

			if (this.Canceled)
			{
				e.Result = Result.Cancel;
			}
			else if (!string.IsNullOrEmpty(e.DownloadSource))
			{
				e.Result = Result.Download;
			}
		}

		private void CacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs e)
		{
			if (Hresult.Succeeded(e.Status))
			{
				this.cacheVerifyRetries = 0;
			}
			else if (this.cacheVerifyRetries < (int)Constants.CacheVerifyRetryCount)
			{
				this.cacheVerifyRetries++;
				e.Result = Result.TryAgain;
			}
		}

		private void DownloadComplete(object sender, DownloadFileCompletedArgs e)
		{
			this.downloadState = e.State;
		}

		private void Fail(int status)
		{
			SQLWaysBootstrapper.Model.Result = status;
			this.ErrorDescription = ErrorHandler.GetErrorDescription((uint)status);
			this.State = Tuple.Create(InstallationState.Failed, status);
			if (Display.Full == SQLWaysBootstrapper.Model.Command.Display)
			{
				this.ShowFinishPage();
			}
			else
			{
				this.Shutdown();
			}
		}

		// The pages are switched on the UI thread; the engine calls back on its own thread.

		private void ShowFirstPage()
		{
			SQLWaysBootstrapper.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.CurrentView = this.installed ? (object)this.MaintenanceView : this.InstallView;
			}));
		}

		private void ShowProgressPage()
		{
			SQLWaysBootstrapper.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.ExitEnabled = false;
				this.CurrentView = this.ProgressView;
			}));
		}

		private void ShowFinishPage()
		{
			SQLWaysBootstrapper.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.CurrentView = new FinishView(this.FinishViewModel);
				this.ExitEnabled = true;
			}));
		}

		private void Shutdown()
		{
			SQLWaysBootstrapper.Dispatcher.InvokeShutdown();
		}

		private static void SetProductVariable(string name, bool chosen)
		{
			SQLWaysBootstrapper.Model.Engine.StringVariables[name] = chosen ? "Yes" : "No";
		}
	}
}
