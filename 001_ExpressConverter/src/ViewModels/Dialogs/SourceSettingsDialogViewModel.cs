namespace ExpressConverter.ViewModels.Dialogs
{
    public class SourceSettingsDialogViewModel : DirectionSettingsDialogViewModel
    {
        public override string Title => "Source settings";
    }
}
