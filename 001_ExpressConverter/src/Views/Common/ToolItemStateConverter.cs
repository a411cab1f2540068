/*
 * Converts between the view models' ToolItemState and Actipro's DockingWindowState so docking
 * state can be bound two-way. Document is the fallback in both directions.
 */
using System.Globalization;
using System.Windows.Data;

using ActiproSoftware.Windows.Controls.Docking;

using ExpressConverter.ViewModels.Enums;

namespace ExpressConverter.Views.Common;

public sealed class ToolItemStateConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only AutoHide, Docked and Document have matches. Any other ToolItemState value shows as
        // a document.
        return ((ToolItemState)value) switch
        {
            ToolItemState.AutoHide => DockingWindowState.AutoHide,
            ToolItemState.Docked => DockingWindowState.Docked,
            ToolItemState.Document => DockingWindowState.Document,
            _ => DockingWindowState.Document,
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unlike the dock side converter, this does not check for null, so a null value throws on
        // the cast. Any DockingWindowState other than the three listed maps back to Document.
        return ((DockingWindowState)value) switch
        {
            DockingWindowState.AutoHide => ToolItemState.AutoHide,
            DockingWindowState.Docked => ToolItemState.Docked,
            DockingWindowState.Document => ToolItemState.Document,
            _ => ToolItemState.Document,
        };
    }
}
