/*
 * Builds the restrictions text once, when the dialog opens, from the LicenseInfoDialogViewModel
 * passed in: one line per licensed direction, then a tab-indented line for each selected
 * permission, read from the licence's JSON entries. Without that parameter the text stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace ExpressConverter.ViewModels.Dialogs.License
{
   /// <summary>
   /// Lists each licensed direction and its selected permissions from the licence the
   /// "LicenseInfoDialog" parameter holds; without an accepted licence, the refusal's message.
   /// </summary>
   public class LicenseRestrictionsDialogViewModel : BindableBase, IDialogAware
   {
      public LicenseRestrictionsDialogViewModel()
      {
         CloseCmd = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.OK)));
      }

      public string Title => "License Restrictions";

      private string _restrictionsText = "";
      public string RestrictionsText
      {
         get { return _restrictionsText; }
         private set { SetProperty(ref _restrictionsText, value); }
      }

      public DelegateCommand CloseCmd { get; }

      public event Action<IDialogResult> RequestClose;

      public bool CanCloseDialog() => true;

      public void OnDialogClosed()
      {
      }

      public void OnDialogOpened(IDialogParameters parameters)
      {
         if (!parameters.TryGetValue(LicenseInfoDialogViewModel.ParameterName, out LicenseInfoDialogViewModel info) || info == null)
            return;

         // A refused or missing licence shows the same message as the License dialog.
         if (info.License == null)
         {
            RestrictionsText = info.LicenseText;
            return;
         }

         var lines = new List<string>();
         foreach (var direction in info.License.GetDirections().OfType<JObject>())
         {
            var source = DirectionsManager.GetDirectionByCode(direction["source"]?.ToObject<int>());
            var target = DirectionsManager.GetDirectionByCode(direction["target"]?.ToObject<int>());
            // Entries whose codes DirectionsManager does not resolve are skipped together with
            // their permissions.
            if (source == null || target == null)
               continue;

            lines.Add($"{source.VisibleName} to {target.VisibleName}");
            // A missing or non-array permissions field counts as no permissions.
            foreach (var permission in (direction["permissions"] as JArray ?? new JArray()).OfType<JObject>())
            {
               // Only permissions whose selected flag is true are listed; a missing count or size
               // field prints as empty text.
               if (permission["selected"]?.ToObject<bool>() == true)
                  lines.Add($"\t{permission["type"]}: objects count {permission["count"]}, objects total size {permission["totalSize"]}, object size {permission["size"]}");
            }
         }

         // For example, one direction with two selected permissions gives three lines, joined by
         // the platform newline.
         RestrictionsText = string.Join(Environment.NewLine, lines);
      }
   }
}
