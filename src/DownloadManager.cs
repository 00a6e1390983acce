/*
 * Hands out download batches that share one engine. Each batch writes into its own subfolder of
 * the storage root, named by the batch id. The batch is built at once and transfers nothing until
 * its Run is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public sealed class DownloadManager
    {
        private readonly BuiltinDownloadEngine engine;
        private readonly string storageRootPath;

        public DownloadManager(BuiltinDownloadEngine engine, string storageRootPath)
        {
            this.engine = engine;
            this.storageRootPath = storageRootPath;
        }

        /// <summary>Gives a batch that stores each payload file at storageRootPath/<paramref name="id"/>/value.</summary>
        public Task<IDownloadFileBatch> QueueBatchAsync(string id, IDictionary<Uri, string> payload) =>
            Task.FromResult<IDownloadFileBatch>(new DownloadFileBatch(engine, Path.Combine(storageRootPath, id), payload));
    }
}
