using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public interface IDownloadFileBatch
    {
        /// <summary>Downloads the files one after another and returns their local paths in payload order.</summary>
        Task<string[]> Run(IProgress<DownloadProgressInfo> progress, CancellationToken token);
        /// <summary>Holds the transfer between two chunks until <see cref="Resume"/>.</summary>
        void Suspend();
        /// <summary>
        /// Lets a transfer held by Suspend go on from the next chunk.
        /// </summary>
        void Resume();
    }
}
