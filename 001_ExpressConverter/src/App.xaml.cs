/*
 * Bootstraps the desktop app through Prism with the Unity container, and serves as the dispatcher
 * service that view models use to get onto the UI thread. Type registration, the module catalog,
 * the DockSite region adapter and the themed main window are set up through Prism's overrides.
 * `CreateShell` gives the main view model this object as its dispatcher, so the view model can
 * push work back to the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Media;
using ActiproSoftware.Windows.Themes;
using ExpressConverter.Common;
using ExpressConverter.Interfaces;
using ExpressConverter.Regions;
using ExpressConverter.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;

namespace ExpressConverter;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : PrismApplication, IDispatcherService
{
	#region Methods

	/// <summary>
	/// Runs the callback inline when already on the UI thread, and otherwise blocks until the
	/// dispatcher has run it.
	/// </summary>
	public void Invoke(Action callback)
	{
		if (Dispatcher.CheckAccess())
			callback();
		else
			Dispatcher.Invoke(callback);
	}

	public void Invoke(Action callback, DispatcherPriority priority)
	{
		if (Dispatcher.CheckAccess())
			callback();
		else
			Dispatcher.Invoke(callback, priority);
	}

	/// <summary>
	/// Always queues through the dispatcher, even when called on the UI thread, and returns the
	/// pending operation.
	/// </summary>
	public DispatcherOperation InvokeAsync(Action callback)
		=> Dispatcher.InvokeAsync(callback);

	public DispatcherOperation InvokeAsync(Action callback, DispatcherPriority priority)
		=> Dispatcher.InvokeAsync(callback, priority);

	#endregion

	#region Properties

	public static new App? Current
		=> Application.Current as App;

	#endregion

	#region Overrides

	protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
	{
		base.ConfigureModuleCatalog(moduleCatalog);

		moduleCatalog.AddModule<MainModule>();
	}

	protected override void ConfigureRegionAdapterMappings(RegionAdapterMappings regionAdapterMappings)
	{
		base.ConfigureRegionAdapterMappings(regionAdapterMappings);

		// The adapter comes from the container so that its dependencies are injected.
		regionAdapterMappings.RegisterMapping(typeof(DockSite), Container.Resolve<DockSiteRegionAdapter>());
	}

	protected override Window CreateShell()
	{
		// Theme and image settings are applied before the window is resolved, so the new window
		// picks them up.
		ThemeManager.AreNativeThemesEnabled = true;
		ImageProvider.Default.ChromaticAdaptationMode = ImageChromaticAdaptationMode.Always;

		var window = Container.Resolve<MainWindow>();
		window.DataContext = Container.Resolve<MainViewModel>();
		if (window.DataContext is not null)
			((MainViewModel)window.DataContext).Dispatcher = this;
		return window;
	}

	protected override void RegisterTypes(IContainerRegistry containerRegistry)
	{
		containerRegistry.RegisterSingleton<IApplicationCommands, ApplicationCommands>();
	}

	protected override void OnStartup(StartupEventArgs e)
	{
		// The license is applied before base startup, which runs Prism's initialization and
		// creates the shell.
		LicenseStore.Apply();

		base.OnStartup(e);
	}
	#endregion

}
