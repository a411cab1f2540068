/*
 * Writes a verbose-level message to the bootstrapper engine log. This only works after
 * SQLWaysBootstrapper.Run has assigned Model, since it is read through that static property.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace SQLWaysBA
{
    static class Logger
    {
        public static void Log(string msg)
        {
            SQLWaysBootstrapper.Model.Engine.Log(LogLevel.Verbose, msg);
        }
    }
}
