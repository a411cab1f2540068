/*
 * Holds one Prism CompositeCommand for each application action: run, cancel, clean and the left
 * panel's active-file change. Commands from several views can register with one of them and run
 * together. Each instance creates its own set, fixed for its lifetime.
 */
using Prism.Commands;

namespace ExpressConverter
{
    /// <summary>
    /// Helper class to inherit all the interfaces
    /// </summary>
    public class ApplicationCommands : IApplicationCommands
    {
        private readonly CompositeCommand _runCommand = new CompositeCommand();
        public CompositeCommand RunCommand => _runCommand;

        private readonly CompositeCommand _cancelCommand = new CompositeCommand();
        public CompositeCommand CancelCommand => _cancelCommand;

        private readonly CompositeCommand _cleanCommand = new CompositeCommand();
        public CompositeCommand CleanCommand => _cleanCommand;

        private readonly CompositeCommand _onLeftPanelActiveFileChangedCmd = new CompositeCommand();
        public CompositeCommand OnLeftPanelActiveFileChangedCmd => _onLeftPanelActiveFileChangedCmd;
    }
}
