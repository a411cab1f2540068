/*
 * Fixes the output tool panel at the bottom dock side under the serialization id OutputPanel, and
 * stops it from auto-hiding, closing, floating, becoming a document or showing an options button.
 */
using ActiproSoftware.Text.Implementation;
using ExpressConverter.ViewModels.Common;
using ExpressConverter.ViewModels.Enums;
using Prism.Commands;

namespace ExpressConverter.ViewModels.Panels
{
    public class OutputPanelViewModel : ToolItemViewModel
    {
        public OutputPanelViewModel()
        {
            SerializationId = "OutputPanel";
            
            DefaultDockSide = ToolItemDockSide.Bottom;
            CanAutoHide = false;
            CanClose = false;
            CanFloat = false;
            CanBecomeDocument = false;
            HasOptionsButton = false;
        }
    }
}
