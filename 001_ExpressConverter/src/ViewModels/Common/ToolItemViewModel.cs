/*
 * Tool-window view model that adds docking options to DockingItemViewModel; DockSiteRegionAdapter
 * places any view of this type among the site's tool windows rather than its documents. Every
 * option notifies through SetProperty, and a new instance starts docked on the right with every
 * ability enabled.
 */
using ExpressConverter.ViewModels.Enums;

namespace ExpressConverter.ViewModels.Common
{
    /// <summary>
    /// An item the docking site shows as a tool window.
    /// </summary>
    public abstract class ToolItemViewModel : DockingItemViewModel
    {
        /// <summary>
        /// Starts as Right, alongside the default State of Docked below.
        /// </summary>
        private ToolItemDockSide _defaultDockSide = ToolItemDockSide.Right;
        public ToolItemDockSide DefaultDockSide
        {
            get { return _defaultDockSide; }
            set { SetProperty(ref _defaultDockSide, value); }
        }

        private ToolItemState _state = ToolItemState.Docked;
        public ToolItemState State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        /// <summary>
        /// The Can* flags and HasOptionsButton all start true, so a tool window allows every action
        /// unless a subclass or caller turns one off.
        /// </summary>
        private bool _canAutoHide = true;
        public bool CanAutoHide
        {
            get { return _canAutoHide; }
            set { SetProperty(ref _canAutoHide, value); }
        }

        private bool _canClose = true;
        public bool CanClose
        {
            get { return _canClose; }
            set { SetProperty(ref _canClose, value); }
        }

        private bool _canFloat = true;
        public bool CanFloat
        {
            get { return _canFloat; }
            set { SetProperty(ref _canFloat, value); }
        }

        private bool _canBecomeDocument = true;
        public bool CanBecomeDocument
        {
            get { return _canBecomeDocument; }
            set { SetProperty(ref _canBecomeDocument, value); }
        }

        private bool _hasOptionsButton = true;
        public bool HasOptionsButton
        {
            get { return _hasOptionsButton; }
            set { SetProperty(ref _hasOptionsButton, value); }
        }
    }
}
