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

        public static readonly string OdbcP = "ODBC_PWD";


        /// <summary>
        /// UIC configuration file is divided in sections
        /// This section is for common options only
        /// </summary>
        public static readonly string SectionCommon = "COMMON";
    }
}
