/*
 * Supplies the final page's title, subtitle and error text, and rebuilds them whenever the root
 * view model reports a State change. The outcome comes from the root State tuple: its first item
 * says whether the work was applied, and its second holds a result code checked with
 * Hresult.Succeeded. Each text property raises a change notice only when its value actually
 * differs.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace SQLWaysBA.ViewModels
{
	using System.Windows;
	using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

	public class FinishViewModel : Retranslatable
	{
		readonly RootViewModel root;
		string title;
		string subtitle;
		string logFileText;
		string errorDescription;

		public FinishViewModel(RootViewModel root)
		{
			this.InitStrings();
			this.root = root;
			// The backing fields start null, so these assignments do raise notices and give
			// bindings empty text instead of null.
			this.Title = "";
			this.Subtitle = "";

			this.root.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == "State")
				{
					this.BuildStrings();
				}
			};
		}

        protected override void InitStrings()
        {
            base.InitStrings();
            base.InitTranslation("InstallThankyouText");
            base.InitTranslation("UninstallRepairThankyouText");
            base.InitTranslation("CloseButtonText");
            base.InitTranslation("SetupFailedText");
            base.InitTranslation("LogFileText");
        }

		/// <summary>
		/// Does nothing when the engine has no WixBundleLog variable. Otherwise it logs the path
		/// and hands it to Process.Start, which opens the file with its associated program.
		/// </summary>
		public void OpenLogFile()
		{
			if (SQLWaysBootstrapper.Model.Engine.StringVariables.Contains("WixBundleLog"))
			{
				var logFile = SQLWaysBootstrapper.Model.Engine.StringVariables["WixBundleLog"];
				Logger.Log(logFile);
				Process.Start(logFile);
			}
		}

		/// <summary>
		/// Applied takes precedence over the result code. The failure texts are filled in only when
		/// the state is not Applied and the code is a failure. A non-applied success changes only
		/// the title and leaves the subtitle as it was.
		/// </summary>
		private void BuildStrings()
		{
			this.Title = this.root.Title;

			// Show the stock text for finished, etc.
			if (InstallationState.Applied == this.root.State.Item1)
			{
				switch (SQLWaysBootstrapper.Model.PlannedAction)
				{
					case LaunchAction.Install:
						// The translated text takes the package name as its {0} argument. Repair
						// and Uninstall share one text.
						this.Subtitle = string.Format(this.GetTranslation("InstallThankyouText"), SQLWaysBootstrapper.Model.SqlwaysPackageName);
						break;
					case LaunchAction.Repair:
						this.Subtitle = string.Format(this.GetTranslation("UninstallRepairThankyouText"), SQLWaysBootstrapper.Model.SqlwaysPackageName);
						break;
					case LaunchAction.Uninstall:
						this.Subtitle = string.Format(this.GetTranslation("UninstallRepairThankyouText"), SQLWaysBootstrapper.Model.SqlwaysPackageName);
						break;
					default:
						this.Subtitle = "";
						break;
				}
			}
			else if (!Hresult.Succeeded((int)this.root.State.Item2)) // show the failure.
			{
				this.Subtitle = this.GetTranslation("SetupFailedText");
				this.LogFileText = this.GetTranslation("LogFileText");
				this.ErrorDescription = this.root.ErrorDescription;
			}
		}

		public ICommand CloseCommand
		{
			// Shares the root's close command instead of keeping its own.
			get { return this.root.CloseCommand; }
		}

		public String Title
		{
			get { return this.title; }
			set
			{
				if (this.title == value)
				{
					return;
				}

				this.title = value;
				this.OnPropertyChanged("Title");
			}
		}

		public String Subtitle
		{
			get { return this.subtitle; }
			set
			{
				if (this.subtitle == value)
				{
					return;
				}

				this.subtitle = value;
				this.OnPropertyChanged("Subtitle");
			}
		}

		public String ErrorDescription
		{
			get { return this.errorDescription; }
			set
			{
				if (this.errorDescription == value)
				{
					return;
				}

				this.errorDescription = value;
				this.OnPropertyChanged("ErrorDescription");
			}
		}

		public String LogFileText
		{
			get { return this.logFileText; }
			set
			{
				if (this.logFileText == value)
				{
					return;
				}

				this.logFileText = value;
				this.OnPropertyChanged("LogFileText");
			}
		}

		public string CloseButtonText { get { return this.GetTranslation("CloseButtonText"); } }
	}
}
