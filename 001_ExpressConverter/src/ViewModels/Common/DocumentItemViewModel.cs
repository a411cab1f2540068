namespace ExpressConverter.ViewModels.Common
{
    /// <summary>
    /// An item the docking site shows as a document window.
    /// </summary>
    public abstract class DocumentItemViewModel : DockingItemViewModel
    {
    }
}
