/*
 * The entry point of the custom WiX bootstrapper application. Run records the UI thread's
 * dispatcher, builds the shared Model and root view model, starts detection, and shows the window
 * only for Full or Passive display. It then runs the dispatcher loop until the loop is shut down
 * and ends the engine with Model.Result. The static properties give the rest of the program access
 * to the model, view and dispatcher.
 */
using System;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SQLWaysBA.Models;
using SQLWaysBA.Views;

namespace SQLWaysBA
{
    internal class SQLWaysBootstrapper : BootstrapperApplication
    {
        public static Model Model { get; private set; }
        public static RootView View { get; private set; }
        public static Dispatcher Dispatcher { get; private set; }

        protected override void Run()
        {
            Engine.Log(LogLevel.Verbose, "Running the custom SQLWays BA.");
            // Captures the dispatcher of the thread that runs Run, so that code elsewhere can
            // marshal work onto it.
            Dispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                Model = new Model(this);

                var vm = new ViewModels.RootViewModel();

                // Detection results come back through engine events after this call.
                Engine.Detect();

                if (Model.Command.Display == Display.Full || Model.Command.Display == Display.Passive)
                {
                    Engine.Log(LogLevel.Verbose, "Creating a UI.");
                    View = new RootView(vm);
                    View.Show();
                }
            }

            catch (Exception e)
            {
                // Logged, then the engine is told to quit with the error at once, since nothing
                // would shut the dispatcher loop down (and the model may not exist).
                Engine.Log(LogLevel.Verbose, new System.Text.StringBuilder(1000).AppendLine(e.Source).AppendLine(e.Message).AppendLine(e.StackTrace).ToString());  
                Engine.Quit(e.HResult);
                return;
            }
            
            // Blocks until the dispatcher is shut down. Model.Result must hold the exit code by
            // then.
            Dispatcher.Run();
            Engine.Quit(Model.Result);
        }

        public static void Plan(LaunchAction action)
        {
            // The action is stored before planning starts, so it is already set while the engine
            // plans.
            Model.PlannedAction = action;
            Model.Engine.Plan(Model.PlannedAction);
        }
    }
}
