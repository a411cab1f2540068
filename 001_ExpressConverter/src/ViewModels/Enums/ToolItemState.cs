/*
 * Lists the three states a tool item can take.
 */
namespace ExpressConverter.ViewModels.Enums
{
   public enum ToolItemState
   {
      Docked,
      Document,
      AutoHide
   }
}
