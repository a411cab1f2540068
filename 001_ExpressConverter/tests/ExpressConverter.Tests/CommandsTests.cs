using ExpressConverter.ViewModels.Panels;
using Prism.Commands;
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

    [Fact]
    public void ApplicationCommands_RunWhatIsRegistered()
    {
        var commands = new ApplicationCommands();
        var ran = new List<string>();
        commands.RunCommand.RegisterCommand(new DelegateCommand(() => ran.Add("run")));
        commands.CancelCommand.RegisterCommand(new DelegateCommand(() => ran.Add("cancel")));
        commands.CleanCommand.RegisterCommand(new DelegateCommand(() => ran.Add("clean")));
        commands.OnLeftPanelActiveFileChangedCmd.RegisterCommand(new DelegateCommand(() => ran.Add("left")));

        commands.RunCommand.Execute(null);
        commands.CancelCommand.Execute(null);
        commands.CleanCommand.Execute(null);
        commands.OnLeftPanelActiveFileChangedCmd.Execute(null);

        Assert.Equal(new[] { "run", "cancel", "clean", "left" }, ran);
    }
}
