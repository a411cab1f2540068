/*
 * Collects a registration name and key, checks them with an external Registrator.exe beside the
 * running assembly, and starts the install plan only when that check passes. InstallCommand calls
 * Register, which rejects blank fields and then calls RunWithRedirect. RunWithRedirect writes the
 * name, key and bitness to a temp file, runs the tool on it, gathers its standard output and sets
 * isRegistered from that output. LicenseValidationResult carries the outcome text for display.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace SQLWaysBA.ViewModels
{
	public class RegistrationViewModel : Retranslatable
	{
		private readonly RootViewModel root;
		private ICommand backToInstallationPage;
		private ICommand installCommand;
		private bool licenseAccepted;

		private string userName;
		private string userKey;

		private string licenseValidationResult;

		private string registerInfo;
		private readonly string failedMessage = "Registration failed";

		private string bitness;
		private bool isRegistered;

		public RegistrationViewModel(RootViewModel root)
		{
			InitStrings();

			this.root = root;

			// A package name containing "x64" selects the 64-bit line in the registration file; a
			// name without it gives 32.
			if (-1 != SQLWaysBootstrapper.Model.SqlwaysPackageName.IndexOf("x64"))
			{
				bitness = "64";
			}
			else
			{
				bitness = "32";
			}

			isRegistered = false;
			// Both fields start empty, so the Trim in their getters has a string at construction.
			UserName = string.Empty;
			UserKey = string.Empty;
			LicenseValidationResult = SQLWaysBootstrapper.Model.SqlwaysPackageName + GetTranslation("IsUnregisteredText");
		}

		/// <summary>
		/// Reads InstallCommand.CanExecute, which checks only that the root state is
		/// DetectedAbsent.
		/// </summary>
		public bool InstallEnabled
		{
			get
			{
				return InstallCommand.CanExecute(this);
			}
		}

		///<summary>
		///  Gets or sets whether the license is accepted.
		///</summary>
		public bool LicenseAccepted
		{
			get { return licenseAccepted; }
			set
			{
				licenseAccepted = value;
				OnPropertyChanged("LicenseAccepted");
				OnPropertyChanged("InstallEnabled");
			}
		}

		///<summary>
		///  Gets or sets the UserName.
		///</summary>
		public string UserName
		{
			// The value is returned trimmed, so Register's emptiness check treats whitespace-only
			// input as blank; the setter raises no PropertyChanged.
			get
			{
				return userName.Trim();
			}
			set
			{
				if (!string.Equals(userName, value))
				{
					userName = value;
				}
			}
		}

		///<summary>
		///  Gets or sets the UserKey.
		///</summary>
		public string UserKey
		{
			get
			{
				return userKey.Trim();
			}
			set
			{
				if (!string.Equals(userKey, value))
				{
					userKey = value;
				}
			}
		}

		///<summary>
		///  Gets or sets the license validation result message.
		///</summary>
		public string LicenseValidationResult
		{
			get { return licenseValidationResult; }
			set
			{
				licenseValidationResult = value;
				OnPropertyChanged("LicenseValidationResult");
			}
		}

		///<summary>
		///  Gets the BackToInstallationPage command.
		///</summary>
		public ICommand BackToInstallationPage
		{
			get
			{
				if (backToInstallationPage == null)
				{
					backToInstallationPage = new RelayCommand(param =>
					{
						root.CurrentView = root.InstallView;
					}
															, param => true);
				}

				return backToInstallationPage;
			}
		}

		///<summary>
		///  Gets the install command.
		///</summary>
		public ICommand InstallCommand
		{
			get
			{
				if (installCommand == null)
				{
					// Plan(Install) is reached only if Register leaves isRegistered true.
					installCommand = new RelayCommand(param =>
					{
						Register();
						if (isRegistered)
						{
							SQLWaysBootstrapper.Plan(LaunchAction.Install);
						}
					}
						, param => root.State.Item1 == InstallationState.DetectedAbsent);
				}

				return installCommand;
			}
		}

		private void Register()
		{
			// Blank name or key returns before the tool is run.
			if (string.IsNullOrEmpty(UserName))
			{
				LicenseValidationResult = "Registration failed. License data are incorrect!";
				return;
			}

			if (string.IsNullOrEmpty(UserKey))
			{
				LicenseValidationResult = "Registration failed. License data are incorrect!";
				return;
			}

			// Registrator.exe is looked up in the same folder as the executing assembly.
			string pathToRegistrator = Path.Combine(
				Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
				@"Registrator.exe");

			RunWithRedirect(pathToRegistrator);
			if (isRegistered)
			{
				LicenseValidationResult = SQLWaysBootstrapper.Model.SqlwaysPackageName + " has been registered successfully!";
			}
			else
			{
				LicenseValidationResult = "Registration failed. License data are incorrect!";
				MessageBox.Show(SQLWaysBootstrapper.View, "License data are incorrect!", "Registration failed", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		private void RunWithRedirect(string cmdPath)
		{
			string pathToRegInfo = string.Empty;
			// GetTempFileName creates an empty unique file, which WriteAllText overwrites; the
			// file is deleted after the tool exits.
			pathToRegInfo = Path.GetTempFileName();

			string regInfo = string.Empty;
			regInfo += "Registration name:\n";
			regInfo += UserName;
			regInfo += "\n\n";
			regInfo += "Registration code #1 for ";
			regInfo += bitness;
			regInfo += " bit edition:\n";
			regInfo += UserKey;
			regInfo += "\n";
			File.WriteAllText(pathToRegInfo, regInfo);

			Process myp = new Process();
			myp.StartInfo.FileName = cmdPath;
			// The whole switch is quoted, so a temp path with spaces reaches the tool as one
			// argument.
			myp.StartInfo.Arguments = string.Format("\"/REG={0}\"", pathToRegInfo);
			myp.StartInfo.RedirectStandardOutput = true;
			myp.StartInfo.RedirectStandardError = true;
			myp.EnableRaisingEvents = true;
			myp.StartInfo.CreateNoWindow = true;
			myp.StartInfo.UseShellExecute = false;

			myp.OutputDataReceived += proc_DataReceived;

			registerInfo = "";

			// Output lines arrive on another thread through proc_DataReceived; the parameterless
			// WaitForExit also waits for that asynchronous output to finish, so registerInfo is
			// complete before it is searched.
			myp.Start();
			myp.BeginOutputReadLine();
			myp.WaitForExit();

			File.Delete(pathToRegInfo);
			// Success is inferred: any output without failedMessage, including no output at all,
			// counts as registered.
			if (-1 < registerInfo.IndexOf(failedMessage))
			{
				isRegistered = false;
			}
			else
			{
				isRegistered = true;
			}
		}

		private void proc_DataReceived(object sender, DataReceivedEventArgs e)
		{
			// Data is null at end of stream, and appending null adds nothing, so that call adds
			// only a newline.
			registerInfo += e.Data;
			registerInfo += Environment.NewLine;
		}

		#region Translations

		public string LabelLicenseInformationText
		{
			get { return GetTranslation("LabelLicenseInformationText"); }
		}

		public string LabelRegistrationNameText
		{
			get { return GetTranslation("LabelRegistrationNameText"); }
		}

		public string LabelRegistrationNumberText
		{
			get { return GetTranslation("LabelRegistrationNumberText"); }
		}

		public string BackButtonText
		{
			get { return GetTranslation("BackButtonText"); }
		}

		#endregion

		#region Localization

		/// <summary>
		/// Registers this view's keys, including the suffix the constructor appends to the package
		/// name.
		/// </summary>
		protected override void InitStrings()
		{
			base.InitStrings();

			InitTranslation("LabelLicenseInformationText", /*@ "License information"*/"");
			InitTranslation("LabelRegistrationNameText", /*@ "Registration name"*/"");
			InitTranslation("LabelRegistrationNumberText", /*@ "Registration number"*/"");
			InitTranslation("BackButtonText", /*@ "__Back"*/"");
			InitTranslation("IsUnregisteredText", /*@ " is unregistered"*/"");
		}

		#endregion
	}
}
