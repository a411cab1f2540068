namespace FileDownloader.Logging
{
    /// <summary>
    /// Represents a simple logger interface. Loggers should be able to gracefully handle Null values
    /// for anything except the Name property
    /// </summary>
    interface ILogger
    {
        /// <summary>
        /// The name of the logger instance (generally the assembly where it is located or class name)
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Log a debug message
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="args">Optional format string arguments</param>
        void Debug(string message, params object[] args);

        /// <summary>
        /// Log an information message
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="args">Optional format string arguments</param>
        void Info(string message, params object[] args);

        /// <summary>
        /// Log a warning message
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="args">Optional format string arguments</param>
        void Warn(string message, params object[] args);

        /// <summary>
        /// Log an error message
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="args">Optional format string arguments</param>
        void Error(string message, params object[] args);

        /// <summary>
        /// Log a fatal error message
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="args">Optional format string arguments</param>
        void Fatal(string message, params object[] args);
    }
}
