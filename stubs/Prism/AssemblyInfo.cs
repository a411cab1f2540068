// Stand-in for Prism (not served by the package registry here), written from the app's callers.
// Maps the XAML namespace App.xaml and the views use (prism:PrismApplication, prism:RegionManager).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
