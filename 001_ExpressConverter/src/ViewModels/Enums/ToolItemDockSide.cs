/*
 * Lists the four sides a tool item can dock to.
 */
namespace ExpressConverter.ViewModels.Enums
{
   public enum ToolItemDockSide
   {
      Left,
      Top,
      Right,
      Bottom
   }
}
