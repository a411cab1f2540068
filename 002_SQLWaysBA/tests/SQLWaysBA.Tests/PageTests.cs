/*
 * Drives the progress page and the product page through engine callbacks on Ba's shared
 * application, and checks the values the pages show and the Result each callback returns.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SQLWaysBA.ViewModels;
using Xunit;

namespace SQLWaysBA.Tests
{
    /// <summary>
    /// The pages' view models answer the engine's callbacks as Burn makes them (through the BA's
    /// IBootstrapperApplication), on the root view model that Run makes.
    /// </summary>
    [Collection("BA")]
    public class PageTests
    {
        [Fact]
        public void ProgressPageFollowsCacheAndExecuteThenAnswersCancel()
        {
            var page = Ba.Root.ProgressViewModel;
            Ba.App.OnPlanBegin(2);
            Assert.Equal(Result.Ok, Ba.App.OnCacheAcquireProgress("SQLWays_x64", "msi", 5 << 20, 10 << 20, 40));
            // As these asserts expect, Progress averages cache and execute progress. A cache
            // progress of 40 alone gives (40 + 0) / 2 = 20, and an execute progress of 70 later
            // gives (40 + 70) / 2 = 55.
            Assert.Equal(20, page.Progress);
            // 5 << 20 bytes out of 10 << 20 is 5 MiB out of 10, so the message starts with the 5.
            Assert.StartsWith("Downloading: SQLWays_x64  ( 5", page.DownloadProgressMessage);
            Assert.Equal(Result.Ok, Ba.App.OnExecutePackageBegin("SQLWays_x64", true));
            // PackageName maps the package id to the display name taken from bundle data.
            Assert.Equal("SQLWays x64", page.PackageName);
            Assert.Equal(Result.Ok, Ba.App.OnExecuteProgress("SQLWays_x64", 30, 70));
            Assert.Equal(30, page.PackageProgress);
            Assert.Equal(55, page.Progress);

            // With Canceled set, every callback answers Cancel, whatever package or progress it
            // reports. The finally block resets it for the other tests sharing Ba.Root.
            Ba.Root.Canceled = true;
            try
            {
                Assert.Equal(Result.Cancel, Ba.App.OnCacheAcquireProgress("SQLWays_x64", "msi", 1, 2, 50));
                Assert.Equal(Result.Cancel, Ba.App.OnExecutePackageBegin("vc14redist", true));
                Assert.Equal(Result.Cancel, Ba.App.OnExecuteProgress("vc14redist", 10, 80));
                Assert.Equal(Result.Cancel, Ba.App.OnExecutePackageComplete("vc14redist", 0, ApplyRestart.None, 0));
            }
            finally
            {
                Ba.Root.Canceled = false;
            }
        }

        [Fact]
        public void ProductChoicesStartFromTheBundleAndReachTheEngineWhenPlanning()
        {
            var page = Ba.Root.ChooseProductsViewModel;
            // The first choices follow the variables Ba sets: DMWizard is Yes, AMWizard No,
            // AssessmentWizard Yes and ExpressConverter Yes. Product 04 starts false.
            Assert.Equal(new[] { true, false, true, false, true },
                new[] { page.Product01Chosen, page.Product02Chosen, page.Product03Chosen, page.Product04Chosen, page.Product05Chosen });
            Assert.True(page.NextCommand.CanExecute(null));

            page.Product01Chosen = false;
            page.Product03Chosen = false;
            Assert.True(page.NextCommand.CanExecute(null));
            page.Product05Chosen = false;
            // Next is disabled only once no product is chosen, and choosing any single product
            // enables it again.
            Assert.False(page.NextCommand.CanExecute(null));
            page.Product02Chosen = true;
            Assert.True(page.NextCommand.CanExecute(null));

            // PlanBegin writes each choice back as Yes or No, and these values stay on the shared
            // engine after the test.
            Ba.App.OnPlanBegin(2);
            Assert.Equal("No", Ba.Engine.Variables["IsEnabledDMWizard"]);
            Assert.Equal("Yes", Ba.Engine.Variables["IsEnabledAMWizard"]);
            Assert.Equal("No", Ba.Engine.Variables["IsEnabledAssessmentWizard"]);
            Assert.Equal("No", Ba.Engine.Variables["IsEnabledExpressConverter"]);
        }
    }
}
