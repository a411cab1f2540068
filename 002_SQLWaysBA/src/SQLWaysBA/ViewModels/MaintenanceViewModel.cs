/*
 * Backs the maintenance page. It offers uninstall while the bundle is detected as present, and
 * cancel while work is being applied. Both enabled flags come from the commands' own can-execute
 * tests against the root State.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace SQLWaysBA.ViewModels
{
	public class MaintenanceViewModel : Retranslatable
	{
		private RootViewModel root;
		private ICommand uninstallCommand;
		private ICommand cancelCommand;

		public MaintenanceViewModel(RootViewModel root)
		{
			this.InitStrings();

			this.root = root;
			this.root.PropertyChanged += this.Maintenance_PropertyChanged;
		}

		/// <summary>
		/// Runs on every root property change, not just on State, and re-announces UninstallEnabled
		/// each time.
		/// </summary>
		void Maintenance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.OnPropertyChanged("UninstallEnabled");
		}

		public ICommand CancelCommand
		{
			get
			{
				return this.cancelCommand ??
					   (this.cancelCommand = new RelayCommand(param =>
					   {
						   lock (this)
						   {
							   // Canceled becomes true only when the user answers Yes. Answering
							   // No writes false.
							   root.Canceled = (MessageBoxResult.Yes == MessageBox.Show(SQLWaysBootstrapper.View, "Are you sure you want to cancel?", "SQLWays", MessageBoxButton.YesNo, MessageBoxImage.Hand));
						   }
					   }, param => this.root.State.Item1 == InstallationState.Applying));
			}
		}

		/// <summary>
		/// Evaluates the command's test directly, so it is true only while the root state is
		/// Applying.
		/// </summary>
		public bool CancelEnabled
		{
			get
			{
				return CancelCommand.CanExecute(this);
			}
		}

		public ICommand UninstallCommand
		{
			get
			{
				// Plans an uninstall, and is allowed only in the DetectedPresent state.
				return this.uninstallCommand ??
					   (this.uninstallCommand = new RelayCommand(param => SQLWaysBootstrapper.Plan(LaunchAction.Uninstall), param => this.root.State.Item1 == InstallationState.DetectedPresent));
			}
		}

		public bool UninstallEnabled
		{
			get
			{
				// Mirrors the uninstall command's test, so it is true only while the root state is
				// DetectedPresent.
				return UninstallCommand.CanExecute(this);
			}
		}

		public string LabelUninstallApplicationText { get { return this.GetTranslation("LabelUninstallApplicationText"); } }
		public string UninstallButtonText { get { return this.GetTranslation("UninstallButtonText"); } }
		public string CancelButtonText { get { return this.GetTranslation("CancelButtonText"); } }

		protected override void InitStrings()
		{
			base.InitStrings();
			base.InitTranslation("LabelUninstallApplicationText");
			base.InitTranslation("UninstallButtonText");
			base.InitTranslation("CancelButtonText");
		}
	}
}
