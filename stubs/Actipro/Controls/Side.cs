// Stand-in for the Actipro Side enumeration (ActiproSoftware.Windows.Controls): where a tool docks.
namespace ActiproSoftware.Windows.Controls;

public enum Side
{
    Left,
    Top,
    Right,
    Bottom,
}
