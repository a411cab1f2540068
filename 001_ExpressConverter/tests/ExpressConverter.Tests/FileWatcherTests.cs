using System.Collections.Concurrent;
using ExpressConverter.Common;
using Xunit;

namespace ExpressConverter.Tests;

public class FileWatcherTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    private readonly ConcurrentQueue<NotifyFiltersEx> _events = new();

    public void Dispose() => Directory.Delete(_dir, true);

    private FileWatcher Watch(string path)
    {
        var watcher = new FileWatcher(path);
        watcher.Created += (s, e) => _events.Enqueue(e.ChangeType);
        watcher.Changed += (s, e) => _events.Enqueue(e.ChangeType);
        watcher.Deleted += (s, e) => _events.Enqueue(e.ChangeType);
        return watcher;
    }

    // Created complete elsewhere and moved in, so the watcher never sees a half-written file.
    private string CreateFile(string path)
    {
        var temp = Path.Combine(_dir, Guid.NewGuid().ToString());
        File.WriteAllText(temp, "text");
        File.Move(temp, path);
        return path;
    }

    // Waits for the event, then a few more polls, so a repeated event would show.
    private void WaitForEvents(int count)
    {
        SpinWait.SpinUntil(() => _events.Count >= count, 5000);
        Thread.Sleep(250);
    }

    [Fact]
    public void CreateChangeAndDelete_EachRaiseTheirEventOnce()
    {
        var path = Path.Combine(_dir, "watched.sql");
        using var watcher = Watch(path);
        watcher.StartWithPollPeriod(50);

        CreateFile(path);
        WaitForEvents(1);
        File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(1));
        WaitForEvents(2);
        File.Delete(path);
        WaitForEvents(3);

        Assert.Equal(new[] { NotifyFiltersEx.Create, NotifyFiltersEx.Change, NotifyFiltersEx.Delete }, _events);
    }

    [Fact]
    public void Stop_StopsEvents()
    {
        var path = Path.Combine(_dir, "stopped.sql");
        using var watcher = Watch(path);
        watcher.StartWithPollPeriod(50);
        watcher.Stop();
        Thread.Sleep(100);

        CreateFile(path);
        Thread.Sleep(300);

        Assert.Empty(_events);
    }
}
