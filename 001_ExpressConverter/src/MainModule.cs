/*
 * Plugs the converter's dialogs and output panel into a Prism application that runs on Unity.
 * RegisterTypes pairs each dialog view with its view model so the dialog service can open it.
 * OnInitialized then makes the output panel view model a single shared instance and attaches that
 * type to the region named MainRegion.
 */
using ExpressConverter.Dialogs;
using ExpressConverter.Dialogs.License;
using ExpressConverter.ViewModels.Dialogs;
using ExpressConverter.ViewModels.Dialogs.License;
using ExpressConverter.ViewModels.Panels;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace ExpressConverter;

public class MainModule : IModule
{
    /// <summary>
    /// Injected by the container itself, and used in OnInitialized in place of the
    /// containerProvider argument.
    /// </summary>
    private readonly IUnityContainer container;
    private readonly IRegionViewRegistry regionViewRegistry;

    public MainModule(IUnityContainer container,
                      IRegionViewRegistry registry)
    {
        this.container =  container;
        regionViewRegistry = registry;
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
        // ContainerControlledLifetimeManager makes Unity return one instance for every resolve, so
        // the region and any other consumer share the same output panel state.
        _ = container.RegisterType<OutputPanelWindowViewModel>(new ContainerControlledLifetimeManager());
        // The registration is by type, so Prism builds the region's content through the container
        // and gets the single instance registered above.
        _ = regionViewRegistry.RegisterViewWithRegion("MainRegion", typeof(OutputPanelWindowViewModel));
    }

    /// <summary>
    /// Prism calls this before OnInitialized. Each RegisterDialog keys the dialog by its view
    /// type's name.
    /// </summary>
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // About Dialog
        _ = containerRegistry.RegisterDialog<AboutDialog, AboutDialogViewModel>();

        // License Dialog
        _ = containerRegistry.RegisterDialog<LicenseInfoDialog, LicenseInfoDialogViewModel>();
        _ = containerRegistry.RegisterDialog<LicenseRegDialog, LicenseRegDialogViewModel>();
        _ = containerRegistry.RegisterDialog<LicenseRestrictionsDialog, LicenseRestrictionsDialogViewModel>();

        // Converter dialogs
        _ = containerRegistry.RegisterDialog<SelectFilesDialog, SelectFilesDialogViewModel>();
        _ = containerRegistry.RegisterDialog<SourceSettingsDialog, SourceSettingsDialogViewModel>();
        _ = containerRegistry.RegisterDialog<TargetSettingsDialog, TargetSettingsDialogViewModel>();
    }
}
