 /*
  * Wraps the bootstrapper application and its Burn engine for the installer UI. The constructor
  * reads and normalizes the install path variable, takes a package name from the bundle data, and
  * sets the Assessment flag from the ToolName variable. Bundle data and the version are loaded
  * lazily on first use, while install and layout directory changes are written back into engine
  * string variables.
  */
 namespace SQLWaysBA.Models
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Reflection;
	using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

	internal class Model
	{
		private Version version = null;

		private const string BurnBundleInstallPathVariable = "BurnInstallPath";
		private const string BurnBundleLayoutDirectoryVariable = "WixBundleLayoutDirectory";

		private string installDirectory;
		private BundleInfo bundleInfo;

		private int sqlwaysPackageIndex;
		private string sqlwaysPackageName;

		public Model(BootstrapperApplication bootstrapper)
		{
			this.Bootstrapper = bootstrapper;

			string installDirectoryProperty = "";
			if (this.Engine.StringVariables.Contains(BurnBundleInstallPathVariable))
			{
				installDirectoryProperty = this.Engine.StringVariables[BurnBundleInstallPathVariable];
			}
			
			installDirectoryProperty = this.Engine.FormatString(installDirectoryProperty);
			// Strips double quotes from both ends, so a value like "C:\Tools" becomes C:\Tools.
			installDirectoryProperty = installDirectoryProperty.Trim(new char[]{'"'});
			this.InstallDirectory = installDirectoryProperty;

			this.sqlwaysPackageIndex = 1;
			// Reading BundleInfo here triggers the XML load; the package list must hold at least
			// two entries or the index throws.
			this.sqlwaysPackageName = BundleInfo.Packages[this.sqlwaysPackageIndex].DisplayName;

			var toolName = bootstrapper.Engine.StringVariables["ToolName"];
			if (!String.IsNullOrWhiteSpace(toolName))
			{
				// Case-insensitive substring match, so a ToolName such as MyAssessmentTool sets
				// Assessment to true.
				this.Assessment = (toolName.IndexOf("Assessment", StringComparison.OrdinalIgnoreCase) >= 0);
			}
			else
			{
				this.Assessment = false;
			}
		}

		public BootstrapperApplication Bootstrapper { get; private set; }

		public Command Command
		{
			get
			{
				return this.Bootstrapper.Command;
			}
		}

		public Engine Engine
		{
			get
			{
				return this.Bootstrapper.Engine;
			}
		}

		public List<KeyValuePair<string, string>> Telemetry { get; private set; }

		public int Result { get; set; }

		public Version Version
		{
			get
			{
				if (null == this.version)
				{
					FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
					this.version = new Version(fvi.FileVersion);
				}
				return this.version;
			}
		}

		public string InstallDirectory
		{
			get
			{
				return this.installDirectory;
			}
			set
			{
				this.installDirectory = value;
				// Only updates an existing engine variable; if BurnInstallPath was never defined,
				// the value is kept in this object alone.
				if (this.Engine.StringVariables.Contains(BurnBundleInstallPathVariable))
				{
					this.Engine.StringVariables[BurnBundleInstallPathVariable] = this.installDirectory;
				}
			}
		}

		public BundleInfo BundleInfo
		{
			get
			{
				if (this.bundleInfo == null)
				{
					this.bundleInfo = BundleInfoLoader.Load();
				}
				return this.bundleInfo;
			}
		}

		public string LayoutDirectory
		{
			get
			{
				// Returns null rather than failing when the engine does not define the layout
				// variable.
				if (!this.Engine.StringVariables.Contains(BurnBundleLayoutDirectoryVariable))
				{
					return null;
				}
				else
				{
					return this.Engine.StringVariables[BurnBundleLayoutDirectoryVariable];
				}
			}
			set
			{
				// Unlike InstallDirectory, this writes the variable whether or not it already
				// exists.
				this.Engine.StringVariables[BurnBundleLayoutDirectoryVariable] = value;
			}
		}

		public string SqlwaysPackageName
		{
			get
			{
				return this.sqlwaysPackageName;
			}
		}

		public bool Assessment { get; }

		public string PackageSize(string id)
		{
			string downloadSize = null;
			// Returns the size of the first package whose Id matches exactly, or null when none
			// does; the size stays the unparsed attribute string.
			foreach (PackageInfo package in this.BundleInfo.Packages)
			{
				if (package.Id == id)
				{
					downloadSize = package.DownloadSize;
					break;
				}
			}
			return downloadSize;
		}

		public LaunchAction PlannedAction { get; set; }
	}
}
