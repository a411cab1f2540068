namespace ExpressConverter
{
    /// <summary>
    /// Constants of all options
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// These keys are plain strings, so they must match the option names used in the
        /// configuration file exactly.
        /// </summary>
        public static readonly string OdbcDSN = "ODBC_DSN";

        public static readonly string OdbcUser = "ODBC_USER";

        public static readonly string OdbcPwd = "ODBC_PWD";


        /// <summary>
        /// UIC configuration file is divided in sections
        /// This section is for common options only
        /// </summary>
        public static readonly string SectionCommon = "COMMON";

        /// <summary>
        /// Options of a quick conversion run: the source and target directions (with the database
        /// API and database chosen for an application), the source files and the result folder.
        /// </summary>
        public static readonly string Source = "SOURCE";

        public static readonly string SourceApi = "SOURCE_API";

        public static readonly string SourceDbms = "SOURCE_DBMS";

        public static readonly string Target = "TARGET";

        public static readonly string TargetApi = "TARGET_API";

        public static readonly string TargetDbms = "TARGET_DBMS";

        public static readonly string InputFiles = "INPUT_FILES";

        public static readonly string OutputDir = "OUTPUT_DIR";
    }
}
