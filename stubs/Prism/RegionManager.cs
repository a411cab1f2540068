// Stand-in for Prism (not served by the package registry here), written from the app's callers.
// The WPF part of Prism.Regions: the RegionName attached property.
using System.Windows;
using Prism.Ioc;
using Prism.Unity;

namespace Prism.Regions;

public class RegionManager : IRegionManager
{
    public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
        "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

    public IRegionCollection Regions { get; } = new RegionCollection();

    public static string GetRegionName(DependencyObject regionTarget)
        => (string)regionTarget.GetValue(RegionNameProperty);

    public static void SetRegionName(DependencyObject regionTarget, string regionName)
        => regionTarget.SetValue(RegionNameProperty, regionName);

    /// <summary>
    /// Makes the region through the adapter mapped to the control's type, adds it to the running
    /// application's region manager and fills it with the views registered for its name.
    /// </summary>
    private static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
        var container = (Application.Current as PrismApplication)?.ContainerExtension;
        if (container == null || e.NewValue is not string regionName)
            return;

        var region = container.Resolve<RegionAdapterMappings>().GetMapping(target.GetType()).Initialize(target, regionName);
        container.Resolve<IRegionManager>().Regions.Add(region);
        (container.Resolve<IRegionViewRegistry>() as RegionViewRegistry)?.AddRegisteredViews(region);
    }
}
