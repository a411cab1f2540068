using ExpressConverter.ViewModels.Panels;
using Xunit;

namespace ExpressConverter.Tests;

public class CommandsTests
{
    [Fact]
    public void OutputPanel_ClearCmd_EmptiesTheOutput()
    {
        var panel = new OutputPanelWindowViewModel();
        panel.OutputSource.Text = "converted 3 files";

        panel.ClearCmd.Execute();

        Assert.Equal(string.Empty, panel.OutputSource.Text);
    }
}
