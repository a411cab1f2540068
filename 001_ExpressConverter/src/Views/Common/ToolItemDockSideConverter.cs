/*
 * Binding converter between the view models' ToolItemDockSide enum and Actipro's Side enum, in
 * both directions. Each of the four sides maps to its namesake, and Bottom is the fallback.
 */
using System.Globalization;
using System.Windows.Data;

using ActiproSoftware.Windows.Controls;

using ExpressConverter.ViewModels.Enums;

namespace ExpressConverter.Views.Common;

public sealed class ToolItemDockSideConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The unboxing cast throws for null or for a value of another type. Any undefined
        // ToolItemDockSide value becomes Side.Bottom.
        return ((ToolItemDockSide)value) switch
        {
            ToolItemDockSide.Left => Side.Left,
            ToolItemDockSide.Top => Side.Top,
            ToolItemDockSide.Right => Side.Right,
            ToolItemDockSide.Bottom => Side.Bottom,
            _ => Side.Bottom,
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null is turned into Bottom before the switch, so a cleared target writes
        // ToolItemDockSide.Bottom back to the source. A non-Side value still throws on the cast.
        return ((value != null ? (Side)value : Side.Bottom)) switch
        {
            Side.Left => ToolItemDockSide.Left,
            Side.Top => ToolItemDockSide.Top,
            Side.Right => ToolItemDockSide.Right,
            Side.Bottom => ToolItemDockSide.Bottom,
            _ => ToolItemDockSide.Bottom,
        };
    }
}
