using System;

namespace FileDownloader
{
    public class DownloadFileProgressChangedArgs : EventArgs
    {
        public DownloadFileProgressChangedArgs(Int64 bytesReceived, Int64 totalBytesToReceive)
        {
            BytesReceived = bytesReceived;
            TotalBytesToReceive = totalBytesToReceive;
        }

        public Int64 BytesReceived { get; private set; }

        /// <summary>
        /// -1 when the server does not tell the size.
        /// </summary>
        public Int64 TotalBytesToReceive { get; private set; }
    }

    public class DownloadFileCompletedArgs : EventArgs
    {
        public DownloadFileCompletedArgs(CompletedState state, Exception error)
        {
            State = state;
            Error = error;
        }

        public CompletedState State { get; private set; }

        /// <summary>
        /// The cause when State is Failed, otherwise null.
        /// </summary>
        public Exception Error { get; private set; }
    }
}
