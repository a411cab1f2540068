using System;

namespace ExpressConverter
{
    /// <summary>
    /// Thrown by LicenseParser when the licence is missing, malformed or fails one of its checks;
    /// the message says which.
    /// </summary>
    public class LicenseParserException : Exception
    {
        public LicenseParserException(string message)
            : base(message)
        {
        }

        public LicenseParserException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Thrown when the licence is genuine but names no product entry for this tool.
    /// </summary>
    public class LicenseParserExceptionLICENSE_INVALID_PRODUCT : LicenseParserException
    {
        public LicenseParserExceptionLICENSE_INVALID_PRODUCT(string message)
            : base(message)
        {
        }
    }
}
