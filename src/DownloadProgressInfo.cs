/*
 * An unchanging snapshot of one file's transfer: its local path, the total bytes received so far,
 * and the length the server announced.
 */
namespace Brarovo.Deployment.Update
{
    public sealed class DownloadProgressInfo
    {
        public DownloadProgressInfo(string fileName, long bytesReceived, long totalBytes)
        {
            FileName = fileName;
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
        }

        public string FileName { get; }
        public long BytesReceived { get; }
        /// <summary>-1 when the server sends no length.</summary>
        public long TotalBytes { get; }
    }
}
