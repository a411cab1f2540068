/*
 * The installation view's code-behind binds to its view model and then fills licenseRichTextBox
 * with the license. It finds an "*-EULA.htm" file beside the assembly, converts the HTML to XAML,
 * parses the XAML, and adds the resulting Section to a new document. Any failure along the way
 * replaces that content with a fixed not-found paragraph.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Documents;
using System.Windows.Markup;
using SQLWaysBA.ViewModels;

namespace SQLWaysBA.Views
{
    public partial class InstallView
    {
        public string LicenseText { get; set; }

        public InstallView(InstallationViewModel installViewModel)
        {
            DataContext = installViewModel;
            InitializeComponent();
           
            try
            {
                // FirstOrDefault takes one match, or null when there is none. When several files
                // match, enumeration order decides which one is taken.
                var file = Directory.EnumerateFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*-EULA.htm").FirstOrDefault();
                // Throwing here sends the missing-file case to the same fallback as every other
                // error.
                if (string.IsNullOrWhiteSpace(file))
                    throw new Exception();
                 string xaml = HTMLConverter.HtmlToXamlConverter.ConvertHtmlToXaml(File.ReadAllText(file, Encoding.UTF8), false);

                var parserContext = new ParserContext();

                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml)))
                {
                    // A new FlowDocument replaces whatever the XAML put in the box, so only the
                    // license remains.
                    licenseRichTextBox.Document = new FlowDocument();
                    // The parsed content survives the as-cast only if its root is a Section; any
                    // other root yields null.
                    licenseRichTextBox.Document.Blocks.Add(XamlReader.Load(stream, parserContext) as Section);
                }
            }
            catch (Exception)
            {
                licenseRichTextBox.Document = new FlowDocument();
                licenseRichTextBox.Document.Blocks.Add(new Paragraph(new Run("The license agreement file was not found!!!")));
            }

        }
    }
}
