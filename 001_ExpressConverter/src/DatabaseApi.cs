/*
 * Immutable pairing of a database API's display name with the command name used to find it.
 */
namespace ExpressConverter
{
    public class DatabaseApi
    {
        public string VisibleName { get; }

        public string CommandName { get; }

        public DatabaseApi(string visibleName, string commandName)
        {
            VisibleName = visibleName;
            CommandName = commandName;
        }
    }
}
