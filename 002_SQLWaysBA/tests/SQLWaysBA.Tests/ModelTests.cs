/*
 * Checks Model against Ba's shared engine variables: install folder formatting and write-back, the
 * package name and sizes from bundle data, the Assessment flag from ToolName, fallback of
 * localized texts, and the order of the mirror list. Tests that change a shared variable restore
 * it, because the other BA tests read the same engine.
 */
using System.Linq;
using SQLWaysBA.Models;
using Xunit;

namespace SQLWaysBA.Tests
{
    [Collection("BA")]
    public class ModelTests
    {
        [Fact]
        public void InstallFolderIsFormattedUnquotedAndWrittenBack()
        {
            // The variable is reset first, because constructing a Model writes the formatted path
            // back over the quoted, bracketed value.
            Ba.Engine.Variables["BurnInstallPath"] = @"""[ProgramFilesFolder]Brivotra""";
            var model = new Model(Ba.Bootstrapper);
            Assert.Equal(@"C:\Program Files\Brivotra", model.InstallDirectory);
            Assert.Equal(@"C:\Program Files\Brivotra", Ba.Engine.Variables["BurnInstallPath"]);
        }

        [Fact]
        public void BundleDataGivesPackageNameAndSizes()
        {
            Assert.Equal("SQLWays x64", Ba.Model.SqlwaysPackageName);
            Assert.Equal("104857600", Ba.Model.PackageSize("SQLWays_x64"));
            Assert.Null(Ba.Model.PackageSize("nothing"));
        }

        /// <summary>
        /// Only the first tool name counts as an assessment tool; neither a plain name nor a blank
        /// one does.
        /// </summary>
        [Theory]
        [InlineData("SQLWays assessment Tool", true)]
        [InlineData("SQLWays", false)]
        [InlineData(" ", false)]
        public void AssessmentFollowsToolName(string toolName, bool assessment)
        {
            Ba.Engine.Variables["ToolName"] = toolName;
            try
            {
                Assert.Equal(assessment, new Model(Ba.Bootstrapper).Assessment);
            }
            finally
            {
                Ba.Engine.Variables["ToolName"] = "SQLWays";
            }
        }

        [Theory]
        [InlineData("en-GB")]
        [InlineData("de-AT")]
        public void TextsFallBackToLanguageThenEnglish(string culture)
        {
            // Referencing Ba.Model makes Ba's static constructor run before the lookups.
            Assert.NotNull(Ba.Model);
            Assert.Equal("Next", LocalizationManager.Instance.GetLocalizedText("NextButtonText", culture));
            // An unknown key gives an empty string, not null.
            Assert.Equal("", LocalizationManager.Instance.GetLocalizedText("NoSuchText", culture));
        }

        [Fact]
        public void MirrorsAreTheDefaultCountrysInOrder()
        {
            Assert.NotNull(Ba.Model);
            Assert.Equal(new[] { "https://download1.brivotra.example/sqlways/", "https://download2.brivotra.example/sqlways/" },
                BrivotraUrisWrapper.GetUris().Cast<string>());
        }
    }
}
