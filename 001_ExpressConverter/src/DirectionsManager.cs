/*
 * Loads two embedded XML resources once, in the static constructor, into static lookup tables and
 * answers queries against them. The directions resource fills application and database Direction
 * entries, an index by numeric code and a database index. The database-API resource then fills the
 * API definitions, the APIs each direction supports, and the databases and default database each
 * API allows. That second pass resolves names through tables the first pass filled, so the load
 * order matters. Queries normalize incoming command names first and return null, not an exception,
 * when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Linq;
using ExpressConverter.Common;

namespace ExpressConverter
{
    /// <summary>
    /// Manager for directions (application - databases)
    /// </summary>
    public static class DirectionsManager
    {
        #region Public properties

        /// <summary>
        /// Collection of directions
        /// </summary>
        public static IReadOnlyCollection<Direction> Directions => directions.Values;

        /// <summary>
        /// Collection of databases
        /// </summary>
        public static IReadOnlyCollection<Direction> Databases => databases.Values;

        /// <summary>
        /// Read-only views over the live dictionaries; their keys compare case-insensitively under
        /// the current culture, so any casing of a key finds its entry.
        /// </summary>
        public static IReadOnlyDictionary<string, IReadOnlyCollection<DatabaseApi>> DirectionsToDbApi => directionsToDbApi;
        public static IReadOnlyDictionary<string, IReadOnlyCollection<Direction>> DbApiToDb => dbApiToDb;
        public static IReadOnlyDictionary<string, Direction> DbApiToDbDefaultDb => dbApiToDbDefaultDb;

        #endregion


        #region Private fields

        /// <summary>
        /// Directions that Directions Manager is able to get from the resources
        /// </summary>
        static readonly Dictionary<string, Direction> directions = new Dictionary<string, Direction>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Applications and databases share this one index of the optional Code attribute, so a
        /// code used twice across both makes Add throw.
        /// </summary>
        static readonly Dictionary<int, Direction> directionsCodes = new Dictionary<int, Direction>();

        /// <summary>
        /// Keyed and sorted by CommandName rather than VisibleName, so Databases enumerates in
        /// command-name order; a second database with the same command name makes Add throw.
        /// </summary>
        static readonly SortedDictionary<string, Direction> databases = new SortedDictionary<string, Direction>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Keyed by visible name; lookups by command name scan the values instead.
        /// </summary>
        static readonly Dictionary<string, DatabaseApi> dbApis = new Dictionary<string, DatabaseApi>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Direction command name to its APIs, already filtered to known APIs and sorted by
        /// GetApiList.
        /// </summary>
        static readonly Dictionary<string, IReadOnlyCollection<DatabaseApi>> directionsToDbApi = new Dictionary<string, IReadOnlyCollection<DatabaseApi>>(StringComparer.CurrentCultureIgnoreCase);
        static readonly Dictionary<string, IReadOnlyCollection<Direction>> dbApiToDb = new Dictionary<string, IReadOnlyCollection<Direction>>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Holds an entry only when the DefaultDb attribute resolved to a known direction.
        /// </summary>
        static readonly Dictionary<string, Direction> dbApiToDbDefaultDb = new Dictionary<string, Direction>(StringComparer.CurrentCultureIgnoreCase);


        #endregion

        /// <summary>
        /// Runs once, on first use of the class. Directions must load before database APIs because
        /// the API pass resolves database names through the direction tables. Any exception, such
        /// as a bad attribute, is caught and dropped: the tables keep whatever was added before the
        /// throw, and a failure in the first load also skips the API load.
        /// </summary>
        static DirectionsManager()
        {
            try
            {
                GetDirections();
                GetDatabaseAPIs();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Get directions and fill collections
        /// </summary>
        private static void GetDirections()
        {
            using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ExpressConverter.Resources.Directions.xml");
            var xmlDocument = new XmlDocument();
            // A missing resource leaves the direction tables empty; the API load still runs, but
            // its database lists then resolve to nothing.
            if (stream == null)
            {
                return;
            }

            xmlDocument.Load(stream);
            // Takes the second top-level node as the root, so exactly one node, such as the XML
            // declaration, must come before it; XmlNodeList's indexer returns null when there are
            // fewer nodes.
            var directionsNode = xmlDocument.ChildNodes[1];
            if (directionsNode != null)
            {
                // Sections are picked by position, first applications and then databases, and
                // comment nodes count toward these positions.
                ParseApplicationsNode(directionsNode.ChildNodes[0]);
                ParseDatabasesNode(directionsNode.ChildNodes[1]);
            }
        }

        /// <summary>
        /// Parse applications section of Directions.xml document
        /// and fill directions collection
        /// </summary>
        /// <param name="applicationsNode">Xml-node with applications</param>
        private static void ParseApplicationsNode(XmlNode applicationsNode)
        {
            if (applicationsNode == null)
            {
                return;
            }

            // Non-element nodes have no attributes, so their visibleName comes out null and they
            // are skipped below.
            foreach (XmlNode subChildNode in applicationsNode)
            {
                var visibleName = subChildNode.Attributes?["VisibleName"]?.Value;
                var folderName = subChildNode.Attributes?["FolderName"]?.Value;
                var commandName = subChildNode.Attributes?["CommandName"]?.Value;
                var highlightName = subChildNode.Attributes?["HighlightName"]?.Value;
                var code = subChildNode.Attributes?["Code"]?.Value;

                // A missing FolderName falls back to the command name; if both are missing, the
                // empty string reaches the Direction constructor, which throws, as it also does
                // for a missing HighlightName.
                folderName ??= commandName;

                // The first entry with a given visible name wins; later duplicates, in any casing,
                // are ignored.
                if (visibleName != null && !directions.ContainsKey(visibleName))
                {
                    var direction = new Direction(visibleName, folderName ?? "", commandName ?? "", highlightName ?? "", DirectionTypes.Application);
                    directions.Add(visibleName, direction);
                    if (code != null)
                    {
                        // int.Parse throws on non-numeric text and Add throws on a code already
                        // taken; either one ends loading through the static constructor's catch.
                        directionsCodes.Add(int.Parse(code), direction);
                    }
                }
            }
        }

        /// <summary>
        /// Parse databases section of Directions.xml document
        /// and fill directions collection
        /// </summary>
        /// <param name="databasesNode">Xml-node with databases</param>
        private static void ParseDatabasesNode(XmlNode databasesNode)
        {
            if (databasesNode == null)
            {
                return;
            }

            foreach (XmlNode subChildNode in databasesNode)
            {
                // Skip nodes that are comments
                if (!(subChildNode is XmlElement))
                {
                    continue;
                }

                var visibleName = subChildNode.Attributes?["VisibleName"]?.Value;
                var folderName = subChildNode.Attributes?["FolderName"]?.Value;
                var commandName = subChildNode.Attributes?["CommandName"]?.Value;
                var highlightName = subChildNode.Attributes?["HighlightName"]?.Value;
                var iniDbmsName = subChildNode.Attributes?["IniDbmsName"]?.Value;
                var code = subChildNode.Attributes?["Code"]?.Value;

                folderName ??= commandName;

                // Applications are parsed first, so a database whose visible name matches an
                // application is skipped entirely, including its code and its database-index
                // entry.
                if (visibleName != null && !directions.ContainsKey(visibleName))
                {
                    var direction = new Direction(visibleName, folderName ?? "", commandName ?? "", highlightName ?? "", DirectionTypes.Database, iniDbmsName ?? "");
                    directions.Add(visibleName, direction);
                    if (commandName != null)
                    {
                        // This index feeds the Databases property and the "all" option used later
                        // by the API pass.
                        databases.Add(commandName, direction);
                    }

                    if (code != null)
                    {
                        directionsCodes.Add(int.Parse(code), direction);
                    }
                }
            }
        }

        private static void GetDatabaseAPIs()
        {
            using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ExpressConverter.Resources.DatabaseAPI.xml");
            var xmlDocument = new XmlDocument();
            if (stream != null)
            {
                xmlDocument.Load(stream);
                var databaseApiNode = xmlDocument.ChildNodes[1];

                if (databaseApiNode != null)
                {
                    // APIs must be parsed before the per-direction lists, which look each API up
                    // by command name.
                    ParseApisNode(databaseApiNode.ChildNodes[0]);
                    ParseDirectionApisNode(databaseApiNode.ChildNodes[1]);
                    ParseApiDatabasesNode(databaseApiNode.ChildNodes[2]);
                }
            }
        }

        private static void ParseApisNode(XmlNode apisNode)
        {
            if (apisNode == null)
            {
                return;
            }

            foreach (XmlNode subChildNode in apisNode)
            {
                if (!(subChildNode is XmlElement))
                {
                    continue;
                }

                var visibleName = subChildNode.Attributes?["VisibleName"]?.Value;
                var commandName = subChildNode.Attributes?["CommandName"]?.Value;

                // A missing CommandName is stored as an empty string, which
                // GetDatabaseApiByCommandName never matches because it rejects blank names first.
                if (visibleName != null && !dbApis.ContainsKey(visibleName))
                {
                    dbApis.Add(visibleName, new DatabaseApi(visibleName, commandName ?? ""));
                }
            }
        }

        private static void ParseDirectionApisNode(XmlNode directionApisNode)
        {
            if (directionApisNode == null)
            {
                return;
            }

            foreach (XmlNode subChildNode in directionApisNode)
            {
                if (!(subChildNode is XmlElement))
                {
                    continue;
                }

                var commandName = subChildNode.Attributes?["CommandName"]?.Value;
                var dbApi = subChildNode.Attributes?["DbApi"]?.Value;

                // Only the first row for a direction command name counts; a missing DbApi
                // attribute still adds an entry, holding an empty list.
                if (commandName != null && !directionsToDbApi.ContainsKey(commandName))
                {
                    var apiList = GetApiList(dbApi);

                    directionsToDbApi.Add(commandName, apiList);
                }
            }
        }

        private static List<DatabaseApi> GetApiList(string dbApiStr)
        {
            var apiList = new List<DatabaseApi>();
            // Splits, trims and sorts the names, then resolves each one through normalization and
            // an API lookup, dropping unknown names. For example, "B, A, X" gives the APIs for A
            // and B, in that order, when X matches no API.
            List<string> dbStrList = dbApiStr?.Split(',').Select(x => x.Trim()).OrderBy(x => x).ToList() ?? new List<string>();

            foreach (var str in dbStrList)
            {
                DatabaseApi api = GetDatabaseApiByCommandName(str);
                if (api != null)
                {
                    apiList.Add(api);
                }
            }

            return apiList;
        }

        private static void ParseApiDatabasesNode(XmlNode apiDatabasesNode)
        {
            if (apiDatabasesNode == null)
            {
                return;
            }

            foreach (XmlNode subChildNode in apiDatabasesNode)
            {
                if (!(subChildNode is XmlElement))
                {
                    continue;
                }

                var dbApi = subChildNode.Attributes?["DbApi"]?.Value;
                var db = subChildNode.Attributes?["Db"]?.Value;
                var defaultDb = subChildNode.Attributes?["DefaultDb"]?.Value;

                if (dbApi != null && !dbApiToDb.ContainsKey(dbApi))
                {
                    // The literal "all", in any case, allows every database parsed so far.
                    // Anything else is read as a comma list, so a missing Db attribute gives an
                    // empty list.
                    IReadOnlyCollection<Direction> dbList = 0 != string.Compare(db, "all", StringComparison.CurrentCultureIgnoreCase) 
                        ? GetApiDatabasesList(db) 
                        : Databases;


                    // ToList copies into a new list sorted by visible name, so the stored list
                    // does not follow later changes to the database index.
                    dbApiToDb.Add(dbApi, dbList.OrderBy(x => x.VisibleName).ToList());
                }

                // This check is separate from the one above, so a later row for the same API can
                // still supply a default when the first had none. The default need not be in the
                // allowed list here; GetDefaultDatabaseByApiCommandName checks that.
                if (dbApi != null && !string.IsNullOrEmpty(defaultDb) && !dbApiToDbDefaultDb.ContainsKey(dbApi) && GetDirectionByCommandName(defaultDb) != null)
                {
                    dbApiToDbDefaultDb.Add(dbApi, GetDirectionByCommandName(defaultDb));
                }
            }
        }

        private static List<Direction> GetApiDatabasesList(string dbStr)
        {
            var dbList = new List<Direction>();
            // Unlike GetApiList, input order is kept; names that resolve to no direction are
            // dropped.
            List<string> dbStrList = dbStr?.Split(',').Select(x => x.Trim()).ToList() ?? new List<string>();

            foreach (var str in dbStrList)
            {
                Direction dbConverter = GetDirectionByCommandName(str);
                if (dbConverter != null)
                {
                    dbList.Add(dbConverter);
                }
            }

            return dbList;
        }


        /// <summary>
        /// Get direction by his code from code-direction collections
        /// </summary>
        /// <param name="code">Code of the direction</param>
        /// <returns>Return direction if founded else null</returns>
        public static Direction GetDirectionByCode(int? code)
        {
            if (!code.HasValue)
            {
                return null;
            }

            if (!directionsCodes.ContainsKey(code.Value))
            {
                return null;
            }

            return directionsCodes[code.Value];
        }

        /// <summary>
        /// Get direction by his Command name
        /// </summary>
        /// <param name="commandName">Command name</param>
        /// <returns></returns>
        public static Direction GetDirectionByCommandName(string commandName)
        {
            if (string.IsNullOrWhiteSpace(commandName))
            {
                return null;
            }

            commandName = NormalizeCommandName(commandName);
            // The match is on CommandName, not on the dictionary key, so this is a linear scan
            // over all directions, applications and databases alike.
            var directionKv = directions.Where(direction => direction.Value.CommandName.EqualsIgnoreCase(commandName));

            return directionKv.Any() ? directionKv.First().Value : null;
        }


        /// <summary>
        /// Maps a fixed set of alias spellings, such as full names or forms with spaces or an
        /// asterisk, to compact command names, ignoring case. Any name not listed comes back
        /// unchanged, so names that are already canonical pass straight through.
        /// </summary>
        public static string NormalizeCommandName(string commandName)
        {
            if (commandName.EqualsNoCase("MSSQLServer") || commandName.EqualsNoCase("Microsoft SQL Server"))
            {
                commandName = "MSSQL";
            }
            else if (commandName.EqualsNoCase("Pro*C"))
            {
                commandName = "ProC";
            }
            else if (commandName.EqualsNoCase("Pro*COBOL"))
            {
                commandName = "ProCOBOL";
            }
            else if (commandName.EqualsNoCase("EnterpriseDB Postgres Plus Advanced Server"))
            {
                commandName = "EnterpriseDB PPAS";
            }
            else if (commandName.EqualsNoCase("Postgre"))
            {
                commandName = "PostgreSQL";
            }
            else if (commandName.EqualsNoCase("SAP HANA"))
            {
                commandName = "SAPHANA";
            }
            else if (commandName.EqualsNoCase("Vertica Analytic Database"))
            {
                commandName = "VERTICAANALYTICDATABASE";
            }

            return commandName;
        }

        /// <summary>
        /// Maps alternate visible-name spellings to one fixed form. Some entries expand a short
        /// form into a long display name and others shorten a long one. Names not listed return
        /// unchanged.
        /// </summary>
        public static string NormalizeVisibleName(string visibleName)
        {
            if (visibleName.EqualsNoCase("SybaseIQ"))
            {
                visibleName = "Sybase IQ";
            }
            else if (visibleName.EqualsNoCase("ASPNET"))
            {
                visibleName = "ASP.NET";
            }
            else if (visibleName.EqualsNoCase("ProgressWSM"))
            {
                visibleName = "Progress WSM";
            }
            else if (visibleName.EqualsNoCase("VerticaAnalyticDatabase"))
            {
                visibleName = "Vertica Analytic Database";
            }
            else if (visibleName.EqualsNoCase("vFabric Postgres (vPostgres)"))
            {
                visibleName = "vPostgres";
            }
            else if (visibleName.EqualsNoCase("PL/I"))
            {
                visibleName = "PLI";
            }
            else if (visibleName.EqualsNoCase("IBM Control Language"))
            {
                visibleName = "IBM CL";
            }
            else if (visibleName.EqualsNoCase("IBM Report Program Generator Language"))
            {
                visibleName = "IBM RPG";
            }
            else if (visibleName.EqualsNoCase("Gupta SQLWindows Application Language"))
            {
                visibleName = "GuptaSAL";
            }
            else if (visibleName.EqualsNoCase("Redshift"))
            {
                visibleName = "Amazon Redshift";
            }
            else if (visibleName.EqualsNoCase("OpenEdgeABL"))
            {
                visibleName = "OpenEdge ABL";
            }
            else if (visibleName.EqualsNoCase("DB2"))
            {
                visibleName = "IBM DB2 for LUW";
            }
            else if (visibleName.EqualsNoCase("DB2 OS390"))
            {
                visibleName = "IBM DB2 for z/OS and OS/390";
            }
            else if (visibleName.EqualsNoCase("DB2 AS400"))
            {
                visibleName = "IBM DB2 for iSeries and AS/400";
            }

            return visibleName;
        }

        public static DatabaseApi GetDatabaseApiByCommandName(string commandName)
        {
            if (string.IsNullOrWhiteSpace(commandName))
            {
                return null;
            }

            commandName = NormalizeCommandName(commandName);
            // Matches on CommandName rather than the visible-name key, so it scans every API.
            var dbApiKv = dbApis.Where(dbApi => dbApi.Value.CommandName.EqualsIgnoreCase(commandName));

            return dbApiKv.Any() ? dbApiKv.First().Value : null;
        }

        public static IReadOnlyCollection<DatabaseApi> GetDatabaseApiListByCommandName(string commandName)
        {
            if (string.IsNullOrWhiteSpace(commandName))
            {
                return null;
            }

            commandName = NormalizeCommandName(commandName);

            // A found entry can still be an empty list when none of its listed APIs resolved; null
            // means the direction has no entry at all.
            if (DirectionsToDbApi.ContainsKey(commandName))
            {
                return DirectionsToDbApi[commandName];
            }

            return null;
        }

        public static IReadOnlyCollection<Direction> GetDatabaseListByApiCommandName(string commandName)
        {
            if (string.IsNullOrWhiteSpace(commandName))
            {
                return null;
            }

            commandName = NormalizeCommandName(commandName);

            if (DbApiToDb.ContainsKey(commandName))
            {
                return DbApiToDb[commandName];
            }

            return null;
        }

        public static Direction GetDefaultDatabaseByApiCommandName(string commandName)
        {
            if (string.IsNullOrWhiteSpace(commandName))
            {
                return null;
            }

            commandName = NormalizeCommandName(commandName);

            if (DbApiToDbDefaultDb.ContainsKey(commandName))
            {
                Direction defaultDb = DbApiToDbDefaultDb[commandName];
                // The stored default is returned only if it is also one of that API's allowed
                // databases. Contains compares references here, which works because both tables
                // hold the same Direction instances. Example: Db="A,B" with DefaultDb="C" records
                // C, but this returns null.
                if (DbApiToDb.ContainsKey(commandName) && DbApiToDb[commandName].Contains(defaultDb))
                {
                    return defaultDb;
                }
            }

            return null;
        }
    }
}
