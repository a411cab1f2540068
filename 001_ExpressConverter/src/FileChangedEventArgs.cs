/*
 * Event data carrying the single NotifyFiltersEx value for what changed, set at construction.
 */
using System;

namespace ExpressConverter
{
    public class FileChangedEventArgs : EventArgs
    {
        public NotifyFiltersEx ChangeType { get; private set; }

        public FileChangedEventArgs(NotifyFiltersEx changeType)
        {
            ChangeType = changeType;
        }
    }
}
