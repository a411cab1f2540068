// Stand-in for Prism (not served by the package registry here), written from the app's callers.
// Loads no WPF type; the RegionName attached property lives in RegionManager.cs.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Prism.Ioc;

namespace Prism.Regions;

public interface IRegionManager
{
    IRegionCollection Regions { get; }
}

public interface IRegionCollection
{
    IRegion this[string regionName] { get; }

    bool ContainsRegionWithName(string regionName);

    void Add(IRegion region);
}

public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
{
    bool Contains(object value);
}

public interface IRegion
{
    string Name { get; set; }

    IViewsCollection Views { get; }

    IViewsCollection ActiveViews { get; }

    void Add(object view);

    void Remove(object view);

    void Activate(object view);

    void Deactivate(object view);
}

internal sealed class ViewsCollection : ObservableCollection<object>, IViewsCollection
{
}

internal sealed class RegionCollection : IRegionCollection
{
    private readonly Dictionary<string, IRegion> _regions = new();

    public IRegion this[string regionName]
        => _regions.TryGetValue(regionName, out var region)
            ? region
            : throw new KeyNotFoundException($"The region manager does not contain the {regionName} region.");

    public bool ContainsRegionWithName(string regionName) => _regions.ContainsKey(regionName);

    public void Add(IRegion region) => _regions.Add(region.Name, region);
}

/// <summary>A region in which any number of its views can be active at once.</summary>
public class Region : IRegion
{
    private readonly ViewsCollection _views = new();
    private readonly ViewsCollection _activeViews = new();

    public string Name { get; set; }

    public IViewsCollection Views => _views;

    public IViewsCollection ActiveViews => _activeViews;

    public virtual void Add(object view) => _views.Add(view);

    public virtual void Remove(object view)
    {
        Deactivate(view);
        _views.Remove(view);
    }

    public virtual void Activate(object view)
    {
        if (!_activeViews.Contains(view))
            _activeViews.Add(view);
    }

    public virtual void Deactivate(object view) => _activeViews.Remove(view);
}

/// <summary>A region with at most one active view: activating a view deactivates the previous one.</summary>
public class SingleActiveRegion : Region
{
    public override void Activate(object view)
    {
        foreach (var active in ActiveViews.Where(v => v != view).ToList())
            Deactivate(active);
        base.Activate(view);
    }
}

public interface IRegionAdapter
{
    IRegion Initialize(object regionTarget, string regionName);
}

public interface IRegionBehaviorFactory
{
}

public class RegionBehaviorFactory : IRegionBehaviorFactory
{
}

/// <summary>Creates a region for a control of type <typeparamref name="T"/> and keeps the two in step.</summary>
public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
{
    protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
    {
    }

    public IRegion Initialize(object regionTarget, string regionName)
    {
        var target = (T)regionTarget;
        var region = CreateRegion();
        region.Name = regionName;
        Adapt(region, target);
        return region;
    }

    protected abstract void Adapt(IRegion region, T regionTarget);

    protected abstract IRegion CreateRegion();
}

/// <summary>Which adapter makes the region for a control type.</summary>
public class RegionAdapterMappings
{
    private readonly Dictionary<Type, IRegionAdapter> _mappings = new();

    public void RegisterMapping(Type controlType, IRegionAdapter adapter) => _mappings[controlType] = adapter;

    /// <summary>The adapter for the type or, failing that, for its nearest base type.</summary>
    public IRegionAdapter GetMapping(Type controlType)
    {
        for (var type = controlType; type != null; type = type.BaseType)
        {
            if (_mappings.TryGetValue(type, out var adapter))
                return adapter;
        }
        throw new KeyNotFoundException($"No region adapter is registered for {controlType}.");
    }
}

public interface IRegionViewRegistry
{
    IRegionViewRegistry RegisterViewWithRegion(string regionName, Type viewType);
}

/// <summary>
/// Views registered by region name. A view type registered for a region that exists already is
/// resolved and added at once; for a region made later it is added when the region is made.
/// </summary>
public class RegionViewRegistry : IRegionViewRegistry
{
    private readonly IContainerProvider _container;
    private readonly IRegionManager _regionManager;
    private readonly Dictionary<string, List<Type>> _viewTypes = new();

    public RegionViewRegistry(IContainerProvider container, IRegionManager regionManager)
    {
        _container = container;
        _regionManager = regionManager;
    }

    public IRegionViewRegistry RegisterViewWithRegion(string regionName, Type viewType)
    {
        if (!_viewTypes.TryGetValue(regionName, out var types))
            _viewTypes[regionName] = types = new List<Type>();
        types.Add(viewType);

        if (_regionManager.Regions.ContainsRegionWithName(regionName))
            _regionManager.Regions[regionName].Add(_container.Resolve(viewType));
        return this;
    }

    internal void AddRegisteredViews(IRegion region)
    {
        if (_viewTypes.TryGetValue(region.Name, out var types))
        {
            foreach (var type in types)
                region.Add(_container.Resolve(type));
        }
    }
}
