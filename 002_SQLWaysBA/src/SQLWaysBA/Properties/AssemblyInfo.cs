using System.Runtime.CompilerServices;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SQLWaysBA;

// Burn's managed host creates the class this attribute names.
[assembly: BootstrapperApplication(typeof(SQLWaysBootstrapper))]
[assembly: InternalsVisibleTo("SQLWaysBA.Tests")]
