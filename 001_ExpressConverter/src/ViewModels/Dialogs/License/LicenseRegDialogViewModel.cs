/*
 * Runs one licence task chosen by the opening parameter: Register checks the entered text with
 * LicenseParser and writes it to the first licence path, while Unregister deletes every licence
 * file that exists. Ok wraps both, turns any exception into Message and keeps the dialog open;
 * only success closes it with OK, and the opener re-checks the licence on any close.
 */
using System;
using System.IO;
using ExpressConverter.Common;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace ExpressConverter.ViewModels.Dialogs.License
{
   /// <summary>
   /// Registers a licence (pasted or loaded text, saved only when LicenseParser accepts it) or
   /// unregisters (deletes the licence files), as the "LicenseTask" parameter says.
   /// </summary>
   public class LicenseRegDialogViewModel : BindableBase, IDialogAware
   {
      public const string TaskParameterName = "LicenseTask";

      public LicenseRegDialogViewModel()
      {
         OkCmd = new DelegateCommand(Ok);
         CancelCmd = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel)));
      }

      private LicenseTasks _task;
      public LicenseTasks Task
      {
         get { return _task; }
         private set
         {
            // IsRegister and Title derive from Task, so both are raised on every set, even when
            // SetProperty finds no change.
            SetProperty(ref _task, value);
            RaisePropertyChanged(nameof(IsRegister));
            RaisePropertyChanged(nameof(Title));
         }
      }

      public bool IsRegister => Task == LicenseTasks.Register;

      public string Title => IsRegister ? "Register License" : "Unregister License";

      private string _licenseText = "";
      public string LicenseText
      {
         get { return _licenseText; }
         set { SetProperty(ref _licenseText, value); }
      }

      private string _message = "";
      /// <summary>
      /// Why the task failed; for Unregister, the question asked first.
      /// </summary>
      public string Message
      {
         get { return _message; }
         private set { SetProperty(ref _message, value); }
      }

      public DelegateCommand OkCmd { get; }
      public DelegateCommand CancelCmd { get; }

      public event Action<IDialogResult> RequestClose;

      public bool CanCloseDialog() => true;

      public void OnDialogClosed()
      {
      }

      public void OnDialogOpened(IDialogParameters parameters)
      {
         // Without the parameter, Task keeps its default enum value.
         if (parameters.TryGetValue(TaskParameterName, out LicenseTasks task))
            Task = task;
         Message = IsRegister ? "" : "Delete the license files from this computer?";
      }

      private void Ok()
      {
         try
         {
            if (IsRegister)
               Register();
            else
               Unregister();
         }
         catch (Exception e)
         {
            // The parser's refusal (or a file error): nothing is written, the dialog stays open.
            Message = e.Message;
            return;
         }

         RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
      }

      private void Register()
      {
         var text = (LicenseText ?? "").Trim();
         // Constructed only for its checks: a refused licence throws before any file is touched,
         // and the parsed object is discarded.
         _ = new LicenseParser(text);

         // Only the first path is written, whereas Unregister deletes all of them; CreateDirectory
         // does nothing if the folder already exists.
         var path = LicenseParser.GetLicenseFilePaths()[0];
         Directory.CreateDirectory(Path.GetDirectoryName(path));
         File.WriteAllText(path, text);
      }

      private static void Unregister()
      {
         foreach (var path in LicenseParser.GetLicenseFilePaths())
         {
            if (File.Exists(path))
            {
               // Clears the read-only flag first, because File.Delete fails on a read-only file.
               FileSystemUtils.RemoveFileReadOnly(path);
               File.Delete(path);
            }
         }
      }
   }
}
