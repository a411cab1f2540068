/*
 * Copies a source stream into a destination on a pool thread in blocks of 16 * 1024 = 16384 bytes,
 * raising ProgressChanged after each block and Completed at the end with Succeeded, Canceled or
 * Failed. Cancel only sets a volatile flag that the loop checks before each read, so a read
 * already blocked runs until it returns or throws. The two EventArgs classes carry the running
 * byte count with the expected size, and the final state with its exception.
 */
using System;
using System.IO;
using System.Threading;

namespace FileDownloader
{
    class StreamCopyProgressEventArgs : EventArgs
    {
        public StreamCopyProgressEventArgs(Int64 bytesCopied, Int64 sizeInBytes)
        {
            BytesCopied = bytesCopied;
            SizeInBytes = sizeInBytes;
        }

        public Int64 BytesCopied { get; private set; }

        public Int64 SizeInBytes { get; private set; }
    }

    class StreamCopyCompleteEventArgs : EventArgs
    {
        public StreamCopyCompleteEventArgs(CompletedState state, Exception error)
        {
            State = state;
            Error = error;
        }

        public CompletedState State { get; private set; }

        public Exception Error { get; private set; }
    }

    /// <summary>
    /// Copies one stream into another on a pool thread, reporting progress after each block.
    /// A cancel takes effect before the next block; the streams are left open for the caller.
    /// </summary>
    class StreamCopyWorker : IStreamCopyWorker
    {
        private const int BufferSize = 16 * 1024;

        /// <summary>
        /// Running total of bytes written, read through Interlocked so the 64-bit value is read
        /// whole even on a 32-bit runtime.
        /// </summary>
        private Int64 position;
        /// <summary>
        /// Volatile so the copy thread sees a Cancel made on another thread.
        /// </summary>
        private volatile bool canceled;

        public Int64 Position
        {
            get { return Interlocked.Read(ref position); }
        }

        public event EventHandler<StreamCopyProgressEventArgs> ProgressChanged;

        public event EventHandler<StreamCopyCompleteEventArgs> Completed;

        public void CopyAsync(Stream source, Stream destination, Int64 sizeInBytes)
        {
            ThreadPool.QueueUserWorkItem(state => Copy(source, destination, sizeInBytes));
        }

        public void Cancel()
        {
            canceled = true;
        }

        private void Copy(Stream source, Stream destination, Int64 sizeInBytes)
        {
            Exception error = null;
            try
            {
                var buffer = new byte[BufferSize];
                int read;
                // The flag is checked before every Read, and a Read of 0 means the source has
                // ended; e.g. a 40000-byte source gives blocks of 16384, 16384 and 7232 bytes.
                while (!canceled && (read = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    destination.Write(buffer, 0, read);
                    Interlocked.Add(ref position, read);
                    var progress = ProgressChanged;
                    if (progress != null)
                        progress(this, new StreamCopyProgressEventArgs(Position, sizeInBytes));
                }
                // Also runs when a cancel ended the loop, so the bytes already written reach the
                // destination.
                destination.Flush();
            }
            catch (Exception ex)
            {
                // Catches failures of Read, Write and Flush as well as any exception thrown by a
                // ProgressChanged handler.
                error = ex;
            }

            // A read broken off by the cancel counts as canceled, not failed.
            var state = canceled ? CompletedState.Canceled
                      : error != null ? CompletedState.Failed : CompletedState.Succeeded;
            // Completed is raised on this pool thread, and the exception is passed on only in the
            // Failed state.
            var completed = Completed;
            if (completed != null)
                completed(this, new StreamCopyCompleteEventArgs(state, state == CompletedState.Failed ? error : null));
        }
    }
}
