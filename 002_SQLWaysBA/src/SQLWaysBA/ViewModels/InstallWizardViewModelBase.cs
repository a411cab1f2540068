/*
 * Shared enums for the install wizard: an error code, engine status codes, installation states
 * from detection through applying, and a retry count.
 */
namespace SQLWaysBA.ViewModels
{
    using System.Windows;
    using System.Windows.Threading;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    public enum Error
    {
        UserCancelled = 1223
    }

    /// <summary>
    /// Declared as uint because values such as 0x80070002 exceed the int range.
    /// </summary>
    public enum StatusCodes : uint
    {
        IncorrectError = 0,
        CacheAcquireError = 0x80070002,
        DownloadUrlError = 0x80072EFE,
        UnsupportedProcessor = 0x80070661,
    }

    public enum InstallationState
    {
        Initializing,
        DetectedAbsent,
        DetectedPresent,
        DetectedNewer,
        Applying,
        Applied,
        Failed
    }

    public enum Constants
    {
        CacheVerifyRetryCount = 2,
    }
}
