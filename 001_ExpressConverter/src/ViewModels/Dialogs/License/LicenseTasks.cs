/*
 * Lists the two license tasks: registering and unregistering.
 */
namespace ExpressConverter.ViewModels.Dialogs.License
{
   public enum LicenseTasks
   {
      Register,
      Unregister
   }
}
