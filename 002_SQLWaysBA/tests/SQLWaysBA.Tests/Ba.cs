using System;
using System.IO;
using System.Reflection;
using Burn;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SQLWaysBA.Models;
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.Tests
{
    /// <summary>
    /// The BA made the way Burn's host makes it, with the Burn stand-in, then what Run sets
    /// before its WPF dispatcher (which cannot run here): the model and the root view model.
    /// </summary>
    static class Ba
    {
        public static readonly BurnEngine Engine = new BurnEngine(new[] { "vc14redist", "SQLWays_x64" });
        public static readonly IBootstrapperApplication App;
        public static readonly BootstrapperApplication Bootstrapper;
        public static readonly RootViewModel Root;

        static Ba()
        {
            AppContext.SetData("APP_CONFIG_FILE", Path.Combine(AppContext.BaseDirectory, "BootstrapperCore.config"));
            Engine.Variables["ProgramFilesFolder"] = @"C:\Program Files\";
            Engine.Variables["BurnInstallPath"] = @"""[ProgramFilesFolder]Brivotra""";
            Engine.Variables["ToolName"] = "SQLWays";
            Engine.Variables["IsEnabledDMWizard"] = "Yes";
            Engine.Variables["IsEnabledAMWizard"] = "No";
            Engine.Variables["IsEnabledAssessmentWizard"] = "Yes";
            Engine.Variables["IsEnabledExpressConverter"] = "Yes";
            Command command = new Command();
            App = new BootstrapperApplicationFactory().Create(Engine, ref command);
            Engine.Application = App;
            Bootstrapper = (BootstrapperApplication)App;
            typeof(SQLWaysBootstrapper).GetProperty("Model").SetValue(null, new Model(Bootstrapper));
            Root = new RootViewModel();
        }

        public static Model Model { get { return SQLWaysBootstrapper.Model; } }
    }
}
