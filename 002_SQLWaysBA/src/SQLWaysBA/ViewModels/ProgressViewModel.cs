/*
 * Tracks a WiX Burn bundle's plan, cache and execute phases and turns them into text and
 * percentages for a progress screen. The constructor subscribes handlers to the bootstrapper's
 * engine events. PlanBegin sets how many phases the overall bar spans. Cache and execute events
 * each store their own percentage and recompute Progress from both, and ApplyComplete switches the
 * root to the finish view. The progress, package and MSI-message callbacks answer Cancel once
 * root.Canceled is set, which CancelCommand sets after the user confirms. Handlers lock on this
 * instance, so engine callbacks and the separate file-download callback don't update shared fields
 * at the same time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SQLWaysBA.Models;
using SQLWaysBA.Views;

namespace SQLWaysBA.ViewModels
{
	public class ProgressViewModel : Retranslatable
	{
		/// <summary>
		/// Last overall cache percentage, forced to 100 when caching completes; combined with
		/// executeProgress to compute Progress.
		/// </summary>
		private int cacheProgress;
		private int executeProgress;

		private int packageProgress;
		private int progress;
		/// <summary>
		/// Divisor for the overall bar, set in PlanBegin: 1 for a layout, otherwise 2, so the two
		/// percentages, each up to 100, average into 0–100.
		/// </summary>
		private int progressPhases;
		
		/// <summary>
		/// Maps each package planned for execution to its planning order (0, 1, 2…); cleared at
		/// each PlanBegin.
		/// </summary>
		private readonly Dictionary<string, int> executingPackageOrderIndex;

		private string packageName;
		private string packageMessage;
		
		private string subtitle;
		private string message;
		
		private string downloadProgressMessage;
		
		/// <summary>
		/// Size in megabytes (bytes divided by 1024*1024) of the item being downloaded, written by
		/// both the engine cache callback and OnDownloadProgress.
		/// </summary>
		private double totalSize;
		private double currentSize;
		
		private ICommand _cancelCommand;
		private readonly RootViewModel root;

		/// <summary>
		/// InitStrings runs before BuildStrings so the subtitle is formatted from registered
		/// translation keys; after that the subtitle is rebuilt whenever any root property changes.
		/// </summary>
		public ProgressViewModel(RootViewModel root)
		{                  
            InitStrings();
            
			this.root = root;

			executingPackageOrderIndex = new Dictionary<string, int>();

			BuildStrings();
			root.PropertyChanged += RootPropertyChanged;
			totalSize = currentSize = 0;

			SQLWaysBootstrapper.Model.Bootstrapper.PlanBegin += PlanBegin;
			SQLWaysBootstrapper.Model.Bootstrapper.PlanPackageComplete += PlanPackageComplete;
			SQLWaysBootstrapper.Model.Bootstrapper.Progress += ApplyProgress;
			SQLWaysBootstrapper.Model.Bootstrapper.CacheAcquireProgress += CacheAcquireProgress;
			SQLWaysBootstrapper.Model.Bootstrapper.CacheComplete += CacheComplete;
			SQLWaysBootstrapper.Model.Bootstrapper.ExecutePackageBegin += ExecutePackageBegin;
			SQLWaysBootstrapper.Model.Bootstrapper.ExecuteMsiMessage += ExecuteMsiMessage;
			SQLWaysBootstrapper.Model.Bootstrapper.ExecuteProgress += ApplyExecuteProgress;
			SQLWaysBootstrapper.Model.Bootstrapper.ExecutePackageComplete += ExecutePackageComplete;
			SQLWaysBootstrapper.Model.Bootstrapper.ApplyComplete += ApplyComplete;
			SQLWaysBootstrapper.Model.Bootstrapper.ExecuteFilesInUse += ExecuteFilesInUse;
		}

		public string DownloadProgressMessage
		{
			get
			{
				return downloadProgressMessage;
			}
			set
			{
				if (downloadProgressMessage != value)
				{
					downloadProgressMessage = value;
					OnPropertyChanged("DownloadProgressMessage");
				}
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				if (message != value)
				{
					message = value;
					OnPropertyChanged("Message");
				}
			}
		}

		public string Title
		{
			get { return root.Title; }
		}

		public string Subtitle
		{
			get
			{
				return subtitle;
			}
			set
			{
				if (subtitle != value)
				{
					subtitle = value;
					OnPropertyChanged("Subtitle");
				}
			}
		}

		/// <summary>
		/// Unlike the other setters, this raises PropertyChanged even when the value is unchanged.
		/// </summary>
		public int PackageProgress
		{
			get { return packageProgress; }
			set
			{
				packageProgress = value;
				OnPropertyChanged("PackageProgress");
			}
		}

		public int Progress
		{
			get
			{
				return progress;
			}
			set
			{
				if (progress != value)
				{
					progress = value;
					OnPropertyChanged("Progress");
				}
			}
		}

		public string PackageMessage
		{
			get
			{
				return packageMessage;
			}
			set
			{
				if (packageMessage != value)
				{
					packageMessage = value;
					OnPropertyChanged("PackageMessage");
				}
			}
		}

		public string PackageName
		{
			get
			{
				return packageName;
			}
			set
			{
				if (packageName != value)
				{
					packageName = value;
					OnPropertyChanged("PackageName");
				}
			}
		}

		/// <summary>
		/// Created once on first access and runnable only while the root state is Applying.
		/// Confirming the dialog only sets root.Canceled; the engine learns of it through the
		/// Cancel result returned from its next progress or package callback.
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new RelayCommand(param =>
					{
						lock (this)
						{
							if (MessageBoxResult.Yes == MessageBox.Show(SQLWaysBootstrapper.View, "Are you sure you want to cancel?",
								SQLWaysBootstrapper.Model.SqlwaysPackageName, MessageBoxButton.YesNo, MessageBoxImage.Hand))
							{
								root.Canceled = true;
							}
						}
					}
																, param => root.State.Item1 == InstallationState.Applying);
				}

				return _cancelCommand;
			}
		}
		/// <summary>
		/// Evaluated on each read, so it reflects root.State at that moment.
		/// </summary>
		public bool CancelEnabled
		{
			get { return CancelCommand.CanExecute(this); }
		}

		void RootPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			BuildStrings();
		}

		/// <summary>
		/// Picks the subtitle template by planned action and fills {0} with the package name; any
		/// other action, such as Layout, leaves Subtitle as it was.
		/// </summary>
		private void BuildStrings()
		{
			switch (SQLWaysBootstrapper.Model.PlannedAction)
			{
				case LaunchAction.Install:
					Subtitle = string.Format(GetTranslation("PleaseWaitWhileInstallingText"), SQLWaysBootstrapper.Model.SqlwaysPackageName);
					break;
				case LaunchAction.Uninstall:
					Subtitle = string.Format(GetTranslation("PleaseWaitWhileUninstallingText"), SQLWaysBootstrapper.Model.SqlwaysPackageName);
					break;
				case LaunchAction.Repair:
					Subtitle = string.Format(GetTranslation("PleaseWaitWhileRepairingText"), SQLWaysBootstrapper.Model.SqlwaysPackageName);
					break;
			}
		}

		#region Bootstrapper

		private void PlanBegin(object sender, PlanBeginEventArgs e)
		{
			lock (this)
			{
				// Example: with two phases, cache at 100 and execute at 40 give an overall
				// (100+40)/2 = 70.
				progressPhases = LaunchAction.Layout == SQLWaysBootstrapper.Model.PlannedAction ? 1 : 2;
				executingPackageOrderIndex.Clear();
			}
		}

		private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
		{
			if (ActionState.None != e.Execute)
			{
				lock (this)
				{
					// Only packages with an execute action are numbered, by current count;
					// Dictionary.Add throws if the same package id is added twice within one plan.
					executingPackageOrderIndex.Add(e.PackageId, executingPackageOrderIndex.Count);
				}
			}
		}

		private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
		{
			lock (this)
			{
				// Bytes to megabytes for the message, e.g. 10485760 of 52428800 bytes gives 10 and
				// 50.
				totalSize = (double)e.Total / (1024 * 1024);
				currentSize = (double)e.Progress / (1024 * 1024);
				DownloadProgressMessage = string.Format(GetTranslation("CacheAcquiringText"), e.PackageOrContainerId, currentSize, totalSize);
				PackageMessage = DownloadProgressMessage;

				// The engine's overall cache percentage is kept so later execute callbacks can
				// average it in.
				cacheProgress = e.OverallPercentage;

				// The overall bar combines the cache and execute percentages over the planned
				// phases.
				Progress = (cacheProgress + executeProgress) / progressPhases;

				// Returning Cancel here is how a confirmed CancelCommand stops the engine during
				// caching.
				e.Result = root.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		private void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
		{
			lock (this)
			{
				// Sets the bar to the cache percentage alone, not the phase average used by the
				// other handlers.
				cacheProgress = 100;

				Progress = cacheProgress;
			}
		}

		private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
		{
			lock (this)
			{
				// Linear search of the bundle's packages by id; with no match, PackageName keeps
				// the previous package's name.
				foreach (PackageInfo package in SQLWaysBootstrapper.Model.BundleInfo.Packages)
				{
					if (package.Id == e.PackageId)
					{
						PackageName = package.DisplayName;
					}
				}

				e.Result = root.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		private void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
		{
			lock (this)
			{
				e.Result = root.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
		{
			lock (this)
			{
				// Each MSI message replaces the previous text rather than accumulating.
				Message = e.Message;
				e.Result = root.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
		{
			lock (this)
			{
				executeProgress = e.OverallPercentage;
				Progress = (cacheProgress + executeProgress) / progressPhases;

                // The per-package percentage drives PackageProgress.
                PackageProgress = e.ProgressPercentage;

				// When shown embedded in another bundle, both the package and overall percentages
				// are also forwarded through the engine to the parent.
				if (SQLWaysBootstrapper.Model.Command.Display == Display.Embedded)
				{
					SQLWaysBootstrapper.Model.Engine.SendEmbeddedProgress(e.ProgressPercentage, Progress);
				}

				e.Result = root.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		#endregion


		#region Static resources download progress handler

		///<summary>
		///  Handles the DownloadProgressChanged event of the DownloadFile task
		///</summary>
		public void OnDownloadProgress(object sender, FileDownloader.DownloadFileProgressChangedArgs e)
		{
			// Reports files fetched by root.FileDownloader outside the engine, labels them with
			// root.DownloadedPackage, and sets cacheProgress and Progress to the raw download
			// percentage without dividing by phases. Example: 5 MB of 20 MB gives 25.
			lock (this)
			{
				totalSize = (double)e.TotalBytesToReceive / (1024 * 1024);
				currentSize = (double)e.BytesReceived / (1024 * 1024);
				DownloadProgressMessage = string.Format(GetTranslation("CacheAcquiringText"), root.DownloadedPackage, currentSize, totalSize);
				PackageMessage = DownloadProgressMessage;

				// An unknown size (zero or less) leaves the percentages as they are.
				if (totalSize > 0)
				{
					cacheProgress = (int) (100*currentSize/totalSize);
					Progress = (int) (100*currentSize/totalSize);
				}

				// There is no engine result to return on this path, so cancellation is passed to
				// the downloader directly; a null downloader is skipped.
				if (root.Canceled)
				{
					// Cancel any in-progress downloads
					if(root.FileDownloader != null)
						root.FileDownloader.CancelDownload();
				}
			}
		}
		#endregion

		private void ApplyProgress(object sender, ProgressEventArgs e)
		{
			lock (this)
			{
				// Only relays the cancel flag to the engine on each general progress tick.
				e.Result = root.Canceled ? Result.Cancel : Result.Ok;
			}
		}

		private void CacheComplete(object sender, CacheCompleteEventArgs e)
		{
			lock (this)
			{
				// Caching counts as full even if the last acquire report was lower; e.g. 100 plus
				// execute 0 over 2 phases shows 50.
				cacheProgress = 100;

				Progress = (cacheProgress + executeProgress) / progressPhases;
			}
		}
		private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
		{
			lock (this)
			{
				// The view switch is queued on the bootstrapper's dispatcher instead of running on
				// the callback's thread; the lock covers only the queuing, not building the view.
				SQLWaysBootstrapper.Dispatcher.BeginInvoke(new Action(() =>
				{
					root.CurrentView = new FinishView(root.FinishViewModel);
					root.ExitEnabled = true;
				}));
			}
		}

		private void ExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
		{
			lock (this)
			{
				string messageBoxText = GetTranslation("MsgBoxFileInUseText");
				string caption = GetTranslation("FileInUseText");
				MessageBoxButton button = MessageBoxButton.OKCancel;
				MessageBoxImage icon = MessageBoxImage.Warning;
				MessageBoxResult result;

				// Blocks the engine callback until the user answers; closing an OKCancel box
				// returns Cancel, so one of the two cases sets e.Result.
				result = MessageBox.Show(messageBoxText, caption, button, icon);
				switch (result)
				{
					case MessageBoxResult.OK:
						e.Result = Result.Ok;
						break;
					case MessageBoxResult.Cancel:
						e.Result = Result.Cancel;
						break;
				}
			}
		}

		#region Translations
		public string LabelApplyingText
		{
			get { return GetTranslation("LabelApplyingText"); }
		}

		public string LabelAcquiringText
		{
			get { return GetTranslation("LabelAcquiringText"); }
		}

		public string CancelButtonText
		{
			get { return GetTranslation("CancelButtonText"); }
		}

		public string LabelUninstallingText
		{
			get { return GetTranslation("LabelUninstallingText"); }
		}
		#endregion

		#region Localization

		/// <summary>
		/// Registers the keys this class reads through GetTranslation; it runs from the constructor
		/// before any of them is formatted.
		/// </summary>
		protected override void InitStrings()
		{
			base.InitStrings();

			InitTranslation("LabelApplyingText", /*@ "Applying..."*/"");
            InitTranslation("LabelAcquiringText", /*@ "Acquiring..."*/"");
            InitTranslation("PleaseWaitWhileInstallingText", /*@__Installing {0} Product..."*/"");
            InitTranslation("PleaseWaitWhileUninstallingText", /*@__Uninstalling {0} Product..."*/"");
            InitTranslation("PleaseWaitWhileRepairingText", /*@__Repairing {0} Product..."*/"");
            InitTranslation("CacheAcquiringText", /*@ "Downloading: {0}  ( {1:F2}Mb / {2:F2}Mb )"*/"");
            InitTranslation("FileInUseText", /*@ "File in use"*/"");
            InitTranslation("MsgBoxFileInUseText", /*@ "One or more of the applications to be updated have reported that files to be modified are in use."*/"");
            InitTranslation("CancelButtonText", /*@ "Cancel"*/"");
			InitTranslation("LabelUninstallingText", /*@ "Uninstalling..."*/"");
        }

		#endregion
	}
}
