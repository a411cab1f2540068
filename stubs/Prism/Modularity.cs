// Stand-in for Prism (not served by the package registry here), written from the app's callers.
using Prism.Ioc;

namespace Prism.Modularity;

public interface IModule
{
    void RegisterTypes(IContainerRegistry containerRegistry);

    void OnInitialized(IContainerProvider containerProvider);
}

public interface IModuleCatalog
{
    IModuleCatalog AddModule<T>() where T : IModule;
}

/// <summary>The module types in the order they were added; the application creates and runs them.</summary>
public class ModuleCatalog : IModuleCatalog
{
    internal List<Type> Modules { get; } = new();

    public IModuleCatalog AddModule<T>() where T : IModule
    {
        Modules.Add(typeof(T));
        return this;
    }
}
