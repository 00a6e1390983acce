using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public sealed class DownloadManager
    {
        public DownloadManager(BuiltinDownloadEngine engine, string storageRootPath)
        {
        }

        public Task<IDownloadFileBatch> QueueBatchAsync(string id, IDictionary<Uri, string> payload) => throw new NotImplementedException();
    }
}
