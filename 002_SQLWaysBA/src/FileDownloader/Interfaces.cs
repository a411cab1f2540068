/*
 * Contracts for resolving a fallback Uri and for an asynchronous stream copy that reports its
 * position and progress, can be cancelled, and signals completion.
 */
using System;
using System.IO;

namespace FileDownloader
{
    public interface IDnsFallbackResolver
    {
        Uri Resolve(Uri uri);
    }

    interface IStreamCopyWorker
    {
        Int64 Position { get; }

        void CopyAsync(Stream source, Stream destination, Int64 sizeInBytes);

        void Cancel();

        event EventHandler<StreamCopyProgressEventArgs> ProgressChanged;

        event EventHandler<StreamCopyCompleteEventArgs> Completed;
    };
}
