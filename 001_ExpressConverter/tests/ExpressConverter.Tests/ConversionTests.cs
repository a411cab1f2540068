using System.Runtime.CompilerServices;
using ExpressConverter.ViewModels;
using ExpressConverter.ViewModels.Dialogs;
using ExpressConverter.ViewModels.Dialogs.License;
using ExpressConverter.ViewModels.Documents;
using ExpressConverter.ViewModels.Editor;
using ExpressConverter.ViewModels.Panels;
using Prism.Regions;
using Prism.Services.Dialogs;
using Xunit;

namespace ExpressConverter.Tests;

// MainViewModel's constructor builds WPF-typed commands, so the document gets an uninitialised one
// carrying only the licence view model and the Output panel; the refusal path touches nothing else.
// The licence check reads Documents, so these tests share the licence tests' temporary one.
[Collection("License")]
public class ConversionTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    private readonly Dialogs _dialogs = new();
    private readonly ApplicationCommands _commands = new();
    private readonly OutputPanelWindowViewModel _output = new();
    private readonly Regions _regions = new();
    private readonly QuickConversionDocumentViewModel _doc;

    // Answers every dialog by name with a prepared result.
    private sealed class Dialogs : IDialogService
    {
        public readonly Dictionary<string, IDialogResult> Results = new();
        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => callback(Results[name]);
    }

    private sealed class Regions : IRegionManager, IRegionCollection
    {
        public readonly Region Main = new() { Name = MainViewModel.MainDockSiteRegionName };
        IRegionCollection IRegionManager.Regions => this;
        public IRegion this[string regionName] => Main;
        public bool ContainsRegionWithName(string regionName) => true;
        public void Add(IRegion region) { }
    }

    public ConversionTests()
    {
        var main = (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));
        main.LicenseInfoDialog = new LicenseInfoDialogViewModel(_dialogs);
        main.LicenseInfoDialog.UpdateLicenseInfo();
        typeof(MainViewModel).GetProperty(nameof(MainViewModel.OutputWindow))!.SetValue(main, _output);
        _doc = new QuickConversionDocumentViewModel(main, Path.Combine(_dir, "Projects"), _dialogs, _regions, _commands) { IsActive = true };
        _regions.Main.Add(_doc);
    }

    public void Dispose()
    {
        _doc.CloseDocument();
        Directory.Delete(_dir, true);
    }

    // An application whose first API has a default database that is not the first of its list.
    private static Direction ApplicationWithDefaultDatabase() => DirectionsManager.Directions.First(d =>
    {
        var api = DirectionsManager.GetDatabaseApiListByCommandName(d.CommandName)?.First().CommandName;
        var database = DirectionsManager.GetDefaultDatabaseByApiCommandName(api);
        return d.DirectionType == DirectionTypes.Application && database != null && database != DirectionsManager.GetDatabaseListByApiCommandName(api).First();
    });

    private string NewFile(string directory, string name)
    {
        Directory.CreateDirectory(directory);
        var path = Path.Combine(directory, name);
        File.WriteAllText(path, name);
        return path;
    }

    private void OpenSources(params string[] paths)
    {
        var options = new OpenFilesOptions();
        options.SelectedPaths.AddRange(paths);
        _dialogs.Results["SelectFilesDialog"] = new DialogResult(ButtonResult.OK, new DialogParameters { { SelectFilesDialogViewModel.OptionsKey, options } });
        _doc.OpenFilesCmd.Execute();
    }

    [Fact]
    public void SettingsDialog_ListsTheApplicationsApisPreselectsTheDefaultDatabase_OkReturnsTheChoiceCancelNone()
    {
        var app = ApplicationWithDefaultDatabase();
        var vm = new TargetSettingsDialogViewModel();
        IDialogResult closed = null;
        vm.RequestClose += r => closed = r;

        vm.Direction = app;
        Assert.Equal(DirectionsManager.GetDatabaseApiListByCommandName(app.CommandName), vm.DatabaseApis);
        Assert.Same(DirectionsManager.GetDefaultDatabaseByApiCommandName(vm.DatabaseApi.CommandName), vm.Database);

        vm.CancelCommand.Execute();
        Assert.Equal(ButtonResult.Cancel, closed.Result);
        Assert.False(closed.Parameters.ContainsKey(DirectionSettingsDialogViewModel.SettingsKey));

        vm.OkCommand.Execute();
        var choice = closed.Parameters.GetValue<DirectionSettings>(DirectionSettingsDialogViewModel.SettingsKey);
        Assert.Equal(ButtonResult.OK, closed.Result);
        Assert.Equal((app, vm.DatabaseApi, vm.Database), (choice.Direction, choice.DatabaseApi, choice.Database));
    }

    [Fact]
    public void Run_WithoutLicence_OutputSaysNotAllowedAndNothingIsWritten()
    {
        _commands.RunCommand.Execute(null);
        Assert.Contains("Choose a source, a target and the source files", _output.OutputSource.Text);

        OpenSources(NewFile(_dir, "a.sql"));
        var settings = new DialogResult(ButtonResult.OK, new DialogParameters
            { { DirectionSettingsDialogViewModel.SettingsKey, new DirectionSettings { Direction = ApplicationWithDefaultDatabase() } } });
        _dialogs.Results["SourceSettingsDialog"] = _dialogs.Results["TargetSettingsDialog"] = settings;
        _doc.SourceSettingsCmd.Execute();
        _doc.TargetSettingsCmd.Execute();

        _doc.IsActive = false;
        _output.ClearCmd.Execute();
        _commands.RunCommand.Execute(null);
        Assert.Equal("", _output.OutputSource.Text);

        _doc.IsActive = true;
        _commands.RunCommand.Execute(null);
        Assert.Contains("not allowed: the licence check failed", _output.OutputSource.Text);
        Assert.False(Directory.Exists(_doc.ProjectDirectory));
        Assert.False(_doc.ResultFiles.HasFiles);
    }

    [Fact]
    public void LeftPanelHandler_PicksTheSameNamedResult_CleanEmptiesTheResults()
    {
        OpenSources(NewFile(_dir, "a.sql"), NewFile(_dir, "b.sql"));
        var results = new[] { NewFile(_doc.ResultDirectory, "c.sql"), NewFile(_doc.ResultDirectory, "b.sql") };
        typeof(QuickConversionDocumentViewModel).GetProperty(nameof(_doc.ResultFiles))!
            .SetValue(_doc, new EditorFilesViewerViewModel(results.Select(p => new FileModel(p)), _commands));

        _doc.SourceFiles.ActiveFile = _doc.SourceFiles.Files[1];
        _commands.OnLeftPanelActiveFileChangedCmd.Execute(null);
        Assert.Equal(results[1], _doc.ResultFiles.ActiveFile.FilePath);

        _doc.SourceFiles.ActiveFile = _doc.SourceFiles.Files[0];
        _commands.OnLeftPanelActiveFileChangedCmd.Execute(null);
        Assert.Equal(results[1], _doc.ResultFiles.ActiveFile.FilePath);

        _commands.CleanCommand.Execute(null);
        Assert.False(_doc.ResultFiles.HasFiles);
        Assert.False(Directory.Exists(_doc.ResultDirectory));
    }

    [Fact]
    public void CloseDocument_UnregistersItsHandlersAndLeavesTheRegion()
    {
        _doc.CloseDocument();
        Assert.Empty(_commands.RunCommand.RegisteredCommands);
        Assert.Empty(_commands.CancelCommand.RegisteredCommands);
        Assert.Empty(_commands.CleanCommand.RegisteredCommands);
        Assert.Empty(_commands.OnLeftPanelActiveFileChangedCmd.RegisteredCommands);
        Assert.DoesNotContain(_doc, _regions.Main.Views);
    }
}
