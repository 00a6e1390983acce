using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public interface IDownloadFileBatch
    {
        Task<string[]> Run(IProgress<DownloadProgressInfo> progress, CancellationToken token);
        void Suspend();
        void Resume();
    }
}
