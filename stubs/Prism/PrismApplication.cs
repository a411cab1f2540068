// Stand-in for Prism (not served by the package registry here), written from the app's callers.
using System.Windows;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;
using Unity.Lifetime;

namespace Prism.Unity;

/// <summary>
/// Application base that builds the Unity container, lets the application and its modules register
/// types, creates the shell, initialises the modules and shows the shell.
/// </summary>
public abstract class PrismApplication : Application
{
    private IContainerExtension _container;

    protected IContainerProvider Container => _container;

    internal IContainerExtension ContainerExtension => _container;

    protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

    protected abstract Window CreateShell();

    protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
    }

    /// <summary>
    /// This base maps no region adapters, unlike Prism's, which maps ones for Selector,
    /// ItemsControl and ContentControl; without an override, a RegionName set on any control makes
    /// GetMapping throw.
    /// </summary>
    protected virtual void ConfigureRegionAdapterMappings(RegionAdapterMappings regionAdapterMappings)
    {
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        _container = new UnityContainerExtension(new UnityContainer());
        var moduleCatalog = new ModuleCatalog();
        var regionAdapterMappings = new RegionAdapterMappings();
        _container.RegisterInstance(_container)
                  .RegisterInstance<IContainerProvider>(_container)
                  .RegisterInstance<IContainerRegistry>(_container)
                  .RegisterInstance<IModuleCatalog>(moduleCatalog)
                  .RegisterInstance(regionAdapterMappings)
                  .RegisterSingleton<IRegionManager, RegionManager>()
                  .RegisterSingleton<IRegionViewRegistry, RegionViewRegistry>()
                  .RegisterSingleton<IRegionBehaviorFactory, RegionBehaviorFactory>()
                  .RegisterSingleton<IDialogService, DialogService>();

        RegisterTypes(_container);
        ConfigureModuleCatalog(moduleCatalog);
        var modules = moduleCatalog.Modules.Select(type => (IModule)_container.Resolve(type)).ToList();
        foreach (var module in modules)
            module.RegisterTypes(_container);
        ConfigureRegionAdapterMappings(regionAdapterMappings);

        // The shell's view model is not wired here, unlike Prism, which does so through its view
        // model locator; the shell must set its own DataContext.
        var shell = CreateShell();
        if (shell != null)
            MainWindow = shell;
        foreach (var module in modules)
            module.OnInitialized(_container);
        shell?.Show();
    }
}

/// <summary>The Prism container interfaces over a Unity container.</summary>
internal sealed class UnityContainerExtension : IContainerExtension
{
    private readonly IUnityContainer _container;

    public UnityContainerExtension(IUnityContainer container)
    {
        _container = container;
    }

    public IContainerRegistry Register(Type from, Type to, string name = null)
    {
        _container.RegisterType(from, to, name);
        return this;
    }

    public IContainerRegistry RegisterSingleton(Type from, Type to)
    {
        _container.RegisterType(from, to, new ContainerControlledLifetimeManager());
        return this;
    }

    public IContainerRegistry RegisterInstance(Type type, object instance)
    {
        _container.RegisterInstance(type, instance);
        return this;
    }

    public object Resolve(Type type) => _container.Resolve(type);
}
