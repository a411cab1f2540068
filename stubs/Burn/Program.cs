// Stands in for Burn's part in starting a managed bootstrapper application (Burn and its managed
// host). The build lays the sample BootstrapperApplicationData.xml, BootstrapperCore.config and
// Registrator.exe beside the BA; this sets the bundle's variables, creates the BA through
// BootstrapperApplicationFactory and starts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Burn
{
    static class Program
    {
        [STAThread]
        static int Main()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // The factory reads the host section (which assembly holds the BA) from this file.
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", Path.Combine(dir, "BootstrapperCore.config"));

            List<string> packages = new List<string>();
            XmlDocument data = new XmlDocument();
            data.Load(Path.Combine(dir, "BootstrapperApplicationData.xml"));
            foreach (XmlElement package in data.GetElementsByTagName("WixPackageProperties"))
                packages.Add(package.GetAttribute("Package"));

            BurnEngine engine = new BurnEngine(packages);
            engine.Variables["ProgramFilesFolder"] = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\";
            engine.Variables["BurnInstallPath"] = "[ProgramFilesFolder]Brivotra\\SQLWays";
            engine.Variables["ToolName"] = "SQLWays";
            engine.Variables["IsEnabledDMWizard"] = "Yes";
            engine.Variables["IsEnabledAMWizard"] = "Yes";
            engine.Variables["IsEnabledAssessmentWizard"] = "No";
            engine.Variables["IsEnabledExpressConverter"] = "Yes";
            engine.Variables["WixBundleLog"] = Path.Combine(Path.GetTempPath(), "SQLWaysBA.log");

            // Burn fills the command from its command line: here an install with the full UI.
            object command = new Command();
            typeof(Command).GetField("action", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, LaunchAction.Install);
            typeof(Command).GetField("display", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, Display.Full);
            Command startCommand = (Command)command;

            engine.Application = new BootstrapperApplicationFactory().Create(engine, ref startCommand);
            engine.Application.OnStartup();
            engine.WaitForQuit();
            return engine.ExitCode;
        }
    }
}
