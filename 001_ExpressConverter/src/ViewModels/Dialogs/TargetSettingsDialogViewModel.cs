namespace ExpressConverter.ViewModels.Dialogs
{
    public class TargetSettingsDialogViewModel : DirectionSettingsDialogViewModel
    {
        public override string Title => "Target settings";
    }
}
