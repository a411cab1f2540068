using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace ExpressConverter.ViewModels.Dialogs.License
{
   /// <summary>
   /// The License dialog. MainViewModel keeps one instance, checks the licence on it at start-up
   /// and passes it in as "LicenseInfoDialog"; the dialog's own instance takes over its state and
   /// hands itself back under the same key.
   /// </summary>
   public class LicenseInfoDialogViewModel : BindableBase, IDialogAware
   {
      public const string ParameterName = "LicenseInfoDialog";

      private readonly IDialogService _dialogService;

      public LicenseInfoDialogViewModel(IDialogService dialogService)
      {
         _dialogService = dialogService;
         RegisterCmd = new DelegateCommand(() => ShowRegDialog(LicenseTasks.Register));
         UnregisterCmd = new DelegateCommand(() => ShowRegDialog(LicenseTasks.Unregister));
         RestrictionsCmd = new DelegateCommand(() => _dialogService.ShowDialog("LicenseRestrictionsDialog",
            new DialogParameters { { ParameterName, this } }, result => { }));
         CloseCmd = new DelegateCommand(() => RequestClose?.Invoke(
            new DialogResult(ButtonResult.OK, new DialogParameters { { ParameterName, this } })));
      }

      public string Title => "License";

      /// <summary>
      /// The accepted licence, or null while checking, when the parser refused it or when it is
      /// empty or outside its period.
      /// </summary>
      public LicenseParser License { get; private set; }

      private string _licenseText = "Checking the license...";
      /// <summary>
      /// The licence's formatted text, or the refusal's message.
      /// </summary>
      public string LicenseText
      {
         get { return _licenseText; }
         private set { SetProperty(ref _licenseText, value); }
      }

      private bool _isWaiting = true;
      public bool IsWaiting
      {
         get { return _isWaiting; }
         private set { SetProperty(ref _isWaiting, value); }
      }

      public DelegateCommand RegisterCmd { get; }
      public DelegateCommand UnregisterCmd { get; }
      public DelegateCommand RestrictionsCmd { get; }
      public DelegateCommand CloseCmd { get; }

      public event Action<IDialogResult> RequestClose;

      public void UpdateLicenseInfo()
      {
         try
         {
            var license = new LicenseParser();
            var text = license.GetFormatLicenseText();
            // An empty licence, or one outside its period, gives a status line instead of its text
            // and is not kept, so it allows no direction.
            var refused = text == null ||
                          text.StartsWith(LicenseParser.CHY_REG_CODE_PRODUCT_LICENSE_START_DATE) ||
                          text == LicenseParser.CHY_REG_CODE_PRODUCT_LICENSE_EXPIRED;
            License = refused ? null : license;
            LicenseText = text ?? "The license is empty";
         }
         catch (Exception e)
         {
            License = null;
            LicenseText = e.Message;
         }
      }

      public void UpdateWait()
      {
         IsWaiting = false;
      }

      /// <summary>
      /// True when the accepted licence lists the source→target pair; otherwise false and why.
      /// </summary>
      public bool IsDirectionPairAllowed(Direction source, Direction target, out string message)
      {
         var license = License;
         if (license == null)
         {
            message = "the licence check failed: " + LicenseText;
            return false;
         }

         var pair = new DirectionPair(source, target);
         foreach (var direction in license.GetDirections().OfType<JObject>())
         {
            var allowed = new DirectionPair(DirectionsManager.GetDirectionByCode(direction["source"]?.ToObject<int>()),
                                            DirectionsManager.GetDirectionByCode(direction["target"]?.ToObject<int>()));
            if (DirectionPair.Comparer.Instance.Equals(pair, allowed))
            {
               message = null;
               return true;
            }
         }

         message = $"{source?.VisibleName} → {target?.VisibleName} is not allowed by the licence";
         return false;
      }

      public bool CanCloseDialog() => true;

      public void OnDialogClosed()
      {
      }

      public void OnDialogOpened(IDialogParameters parameters)
      {
         if (parameters.TryGetValue(ParameterName, out LicenseInfoDialogViewModel checkedModel) &&
             checkedModel != null && checkedModel != this)
         {
            // The start-up check may still be running on the passed instance: follow it until done.
            if (checkedModel.IsWaiting)
               checkedModel.PropertyChanged += (sender, args) => CopyFrom(checkedModel);
            CopyFrom(checkedModel);
         }
      }

      private void CopyFrom(LicenseInfoDialogViewModel other)
      {
         License = other.License;
         LicenseText = other.LicenseText;
         IsWaiting = other.IsWaiting;
      }

      private void ShowRegDialog(LicenseTasks task)
      {
         // Registering or unregistering changes the licence files, so check again either way.
         _dialogService.ShowDialog("LicenseRegDialog", new DialogParameters { { LicenseRegDialogViewModel.TaskParameterName, task } }, result =>
         {
            UpdateLicenseInfo();
            UpdateWait();
         });
      }
   }
}
