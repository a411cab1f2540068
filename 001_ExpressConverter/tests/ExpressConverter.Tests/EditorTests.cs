using ActiproSoftware.Text.Implementation;
using ExpressConverter.ViewModels.Documents;
using ExpressConverter.ViewModels.Editor;
using Xunit;

namespace ExpressConverter.Tests;

// Each FileModel watches its file; the tests never touch a watched file on disk, since a reload
// goes through System.Windows.Application, which cannot load here.
public class EditorTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    private readonly List<IDisposable> _owned = new();

    public void Dispose()
    {
        _owned.ForEach(d => d.Dispose());
        Directory.Delete(_dir, true);
    }

    private string NewFile(string name, string text)
    {
        var path = Path.Combine(_dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    private FileModel Open(string path)
    {
        var file = new FileModel(path);
        _owned.Add(file);
        return file;
    }

    [Theory]
    [InlineData("a.sql", "Sql")]
    [InlineData("b.CS", "CSharp")]
    [InlineData("c.xaml", "Xaml")]
    [InlineData("d.txt", "Xml")]
    public void Open_LoadsTextAndPicksLanguageByExtension(string name, string languageKey)
    {
        var file = Open(NewFile(name, "select 1;"));

        Assert.Equal("select 1;", file.Text);
        Assert.Equal(languageKey, file.TextSource.Language.Key);
        Assert.True(file.IsPhysicalFileExist);
        Assert.False(file.TextSource.IsModified);
    }

    [Fact]
    public void Open_MissingFile_GivesEmptyDocumentWithItsPath()
    {
        var path = Path.Combine(_dir, "missing.sql");

        var file = Open(path);

        Assert.Equal(string.Empty, file.Text);
        Assert.Equal(path, file.FilePath);
        Assert.False(file.IsPhysicalFileExist);
    }

    [Fact]
    public void Save_WritesOnlyModifiedFilesAndClearsTheFlag()
    {
        var modified = Open(NewFile("m.sql", "old"));
        var untouchedPath = NewFile("u.sql", "same");
        var stamp = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(untouchedPath, stamp);
        var viewer = new EditorFilesViewerViewModel(new[] { modified, Open(untouchedPath) }, null);

        modified.Text = "new";
        Assert.True(modified.TextSource.IsModified);
        viewer.Save();

        Assert.Equal("new", File.ReadAllText(modified.FilePath));
        Assert.False(modified.TextSource.IsModified);
        Assert.Equal(stamp, File.GetLastWriteTimeUtc(untouchedPath));
    }

    [Fact]
    public void ActiveFile_RejectsFileNotInList()
    {
        var file = Open(NewFile("a.sql", "x"));
        var viewer = new EditorFilesViewerViewModel(new[] { file }, null);

        Assert.Throws<FileNotFoundException>(() => viewer.ActiveFile = new FileModel());
        Assert.Throws<FileNotFoundException>(() => viewer.ActiveFile = null);
        Assert.Same(file, viewer.ActiveFile);
    }

    [Fact]
    public void DocumentIsModifiedChanged_MirrorsTheDocument()
    {
        var viewer = new EditorFilesViewerViewModel();

        viewer.DocumentIsModifiedChangedCommand.Execute(new EditorDocument { IsModified = true });
        Assert.True(viewer.IsDirty);
        viewer.DocumentIsModifiedChangedCommand.Execute(null);
        Assert.False(viewer.IsDirty);
    }

    [Fact]
    public void EditorDocument_OpensItsFileInOneViewer()
    {
        var path = NewFile("doc.java", "class A {}");

        var document = new EditorDocumentViewModel(path);
        _owned.Add(document.SourceFiles);

        var file = Assert.Single(document.SourceFiles.Files);
        Assert.Same(file, document.SourceFiles.ActiveFile);
        Assert.Equal("class A {}", file.Text);
        Assert.Equal("Java", file.TextSource.Language.Key);
    }

    [Theory]
    [InlineData("  ")]
    public void EditorDocument_RefusesBlankPath(string path)
    {
        Assert.Throws<ArgumentException>(() => new EditorDocumentViewModel(path));
    }
}
