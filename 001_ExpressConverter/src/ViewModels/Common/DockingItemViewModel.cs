/*
 * Base view model that holds the title, serialization id and active flag that
 * DockSiteRegionAdapter reads and sets; each setter goes through SetProperty, so bindings are
 * notified only when a value actually changes.
 */
using Prism.Mvvm;

namespace ExpressConverter.ViewModels.Common
{
    /// <summary>
    /// Shared state of every item the docking site shows, document or tool.
    /// </summary>
    public abstract class DockingItemViewModel : BindableBase
    {
        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private string _serializationId;
        public string SerializationId
        {
            get { return _serializationId; }
            set { SetProperty(ref _serializationId, value); }
        }

        private bool _isActive;
        public bool IsActive
        {
            get { return _isActive; }
            set { SetProperty(ref _isActive, value); }
        }

        /// <summary>
        /// Lets subclasses raise PropertyChanged under any name, for example for a value computed
        /// from other properties.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
