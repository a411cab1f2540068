// Stand-in for Prism (not served by the package registry here), written from the app's callers.
// The container behind these interfaces is the Unity container (see Prism.Unity).
using Prism.Services.Dialogs;

namespace Prism.Ioc;

public interface IContainerRegistry
{
    IContainerRegistry Register(Type from, Type to, string name = null);

    IContainerRegistry RegisterSingleton(Type from, Type to);

    IContainerRegistry RegisterInstance(Type type, object instance);
}

public interface IContainerProvider
{
    object Resolve(Type type);
}

public interface IContainerExtension : IContainerRegistry, IContainerProvider
{
}

public static class ContainerExtensions
{
    public static T Resolve<T>(this IContainerProvider provider)
        => (T)provider.Resolve(typeof(T));

    public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

    public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance)
        => registry.RegisterInstance(typeof(T), instance);

    /// <summary>
    /// Registers a dialog's view and its view model under the dialog name (by default the view type
    /// name), where the dialog service looks them up.
    /// </summary>
    public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry registry, string name = null)
        where TViewModel : IDialogAware
    {
        name ??= typeof(TView).Name;
        return registry.Register(typeof(object), typeof(TView), name)
                       .Register(typeof(IDialogAware), typeof(TViewModel), name);
    }
}
