/*
 * Watches one file by polling it on a timer instead of using OS notifications. Each tick compares
 * the file's existence and last write time with the values from the previous tick, and raises at
 * most one of Created, Deleted or Changed. The constructor only creates a stopped timer. Starting
 * snapshots `Filters`, refreshes the baseline and fires the first tick at once. `Stop` pauses the
 * timer, and after `Dispose` both `Start` and `Stop` throw.
 */
using System;
using System.IO;
using System.Threading;

namespace ExpressConverter.Common;

/// <summary>
/// Defines the <see cref="FileWatcher" />
/// </summary>
public class FileWatcher : IDisposable
{
	#region Fields

	public const int DefaultPollPeriod = 1000;

	private readonly Timer _timer;

	private NotifyFiltersEx _workFilters;

	private bool _isDisposed;

	private volatile bool _isBusy;

	private FileInfo? _file;
	#endregion

	#region Properties

	/// <summary>
	/// Gets PollPeriod.
	/// </summary>
	public int PollPeriod
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets FilePath.
	/// </summary>
	public string FilePath
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets or sets the Filters.
	/// </summary>
	public NotifyFiltersEx Filters
	{
		get;
		set;
	}

	public bool IsBusy => _isBusy;

	#endregion

	#region Constructors

	public FileWatcher(string path)
	{
		PollPeriod = DefaultPollPeriod;
		FilePath = path;
		Filters = NotifyFiltersEx.Create | NotifyFiltersEx.Delete | NotifyFiltersEx.Change;
		// An infinite due time keeps the timer idle until it is started.
		_timer = new Timer(Timer_Callback, null, Timeout.Infinite, PollPeriod);
	}

	#endregion

	#region Methods

	public void StartWithPollPeriod(int pollPeriod = DefaultPollPeriod)
	{
		ObjectDisposedException.ThrowIf(_isDisposed, "FileWatcher");

		this.PollPeriod = pollPeriod;
		// Later changes to `Filters` only take effect on the next start.
		_workFilters = Filters;
		_file ??= new FileInfo(FilePath);
		// Refreshing here makes a file that already exists at start count as the baseline, so it
		// does not raise Created on the first tick.
		_file.Refresh();
		_ = _timer.Change(0, PollPeriod);
	}

	public void Start() => StartWithPollPeriod(PollPeriod);

	public void Stop()
	{
		ObjectDisposedException.ThrowIf(_isDisposed, "FileWatcher");

		_ = _timer.Change(Timeout.Infinite, PollPeriod);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (_isDisposed)
		{
			return;
		}
		if (disposing)
		{
			_timer.Dispose();
		}
		_isDisposed = true;
	}

	#endregion

	#region Callbacks

	/// <summary>
	/// Runs on a thread-pool thread, so handlers are called off the UI thread. A tick that comes
	/// while the previous one is still busy is skipped.
	/// </summary>
	private void Timer_Callback(object? state)
	{
		if (_file is null || _isBusy)
			return;
		_isBusy = true;
		try
		{
			// These cached values are from the previous tick. For example, if the file was absent
			// then and is present after the refresh, Created is raised.
			var wasNotExists = !_file.Exists;
			var lastTime = _file.LastWriteTime;
			_file.Refresh();
			if (_workFilters.HasFlag(NotifyFiltersEx.Create) && wasNotExists && _file.Exists)
				Created?.Invoke(this, new FileChangedEventArgs(NotifyFiltersEx.Create));
			else if (_workFilters.HasFlag(NotifyFiltersEx.Delete) & !wasNotExists && !_file.Exists)
				Deleted?.Invoke(this, new FileChangedEventArgs(NotifyFiltersEx.Delete));
			else if (_workFilters.HasFlag(NotifyFiltersEx.Change) && _file.Exists && lastTime < _file.LastWriteTime)
				Changed?.Invoke(this, new FileChangedEventArgs(NotifyFiltersEx.Change));
		}
		catch (Exception)
		{
		}
		finally
		{
			_isBusy = false;
		}
	}
	#endregion

	#region Events & Delegates

	public event EventHandler<FileChangedEventArgs>? Created;

	public event EventHandler<FileChangedEventArgs>? Deleted;

	public event EventHandler<FileChangedEventArgs>? Changed;
	#endregion

}
