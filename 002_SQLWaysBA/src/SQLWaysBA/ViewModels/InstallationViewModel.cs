/*
 * Drives the first installer page: the licence check box, the install folder, and the Next and
 * Exit buttons. The chosen folder is written straight into the shared bootstrapper model, so later
 * pages and planning read that same value. Next stays disabled until LicenseAccepted is true, and
 * then it swaps the root's current view.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace SQLWaysBA.ViewModels
{
    using System.Windows.Forms;

	/// <summary>
	/// Displays the interface for installation and configuration.
	/// </summary>
	public class InstallationViewModel : Retranslatable
	{
		RootViewModel root;
		ICommand nextCommand;
		ICommand folderSelectionDialogCommand;
		ICommand closeCommand;
		bool licenseAccepted;

		public InstallationViewModel(RootViewModel root)
		{
			this.InitStrings();

			this.root = root;
			this.root.PropertyChanged += RootPropertyChanged;
		}

		protected override void InitStrings()
		{
			base.InitStrings();
			base.InitTranslation("NextButtonText");
			base.InitTranslation("ExitButtonText");
			base.InitTranslation("LicenseComboBoxText");
		}

		public ICommand NextCommand
		{
			get
			{
				// Next moves to the registration page for an Assessment bundle, else to the product
				// choice page, and is allowed only once the licence has been accepted.
				return this.nextCommand ?? (this.nextCommand = new RelayCommand(param => this.root.CurrentView = SQLWaysBootstrapper.Model.Assessment ? (object)this.root.RegistrationView : this.root.ChooseProductsView, param => this.LicenseAccepted));
			}
		}


		public ICommand FolderSelectionDialogCommand
		{
			get
			{
				// This command can always run. The folder is replaced only when the dialog returns
				// OK, and the dialog is disposed after each use.
				return this.folderSelectionDialogCommand ?? (this.folderSelectionDialogCommand = new RelayCommand(param =>
				{
					using (var dialog = new FolderBrowserDialog())
					{
						if (DialogResult.OK == dialog.ShowDialog())
						{
							this.InstallDirectory = dialog.SelectedPath;
						}
					}
				}, param => true));
            }
		}

		public ICommand CloseCommand
		{
			get
			{
				return this.closeCommand ?? (this.closeCommand = new RelayCommand(param => SQLWaysBootstrapper.View.Close()));
			}
		}

        /// <summary>
        /// Prefixes the model's version text with a lowercase v.
        /// </summary>
        public string Version { get { return "v" + SQLWaysBootstrapper.Model.Version.ToString(); } }
        public string Title { get { return this.root.Title; } }
        public string ExitButtonText { get { return this.GetTranslation("ExitButtonText"); } }
        public string NextButtonText { get { return this.GetTranslation("NextButtonText"); } }
        public string LicenseComboBoxText { get { return this.GetTranslation("LicenseComboBoxText"); } }

		/// <summary>
		/// There is no local field: reads and writes go to the bootstrapper model. The setter
		/// notifies bindings even when the value has not changed.
		/// </summary>
		public string InstallDirectory
		{
			get
			{
				return SQLWaysBootstrapper.Model.InstallDirectory;
			}

			set
			{
				SQLWaysBootstrapper.Model.InstallDirectory = value;
				OnPropertyChanged("InstallDirectory");
			}
		}

		/// <summary>
		/// NextCommand's can-execute test reads this value, so toggling it enables or disables
		/// Next.
		/// </summary>
		public bool LicenseAccepted
		{
			get { return this.licenseAccepted; }
			set
			{
				licenseAccepted = value;
				OnPropertyChanged("LicenseAccepted");
			}
		}

		/// <summary>
		/// Forwards a root State change as notices for three enable-related names.
		/// </summary>
		private void RootPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if ("State" == e.PropertyName)
			{
				this.OnPropertyChanged("CompleteEnabled");
				this.OnPropertyChanged("ExitEnabled");
				this.OnPropertyChanged("UninstallEnabled");
			}
		}
	}
}
