/*
 * Carries one progress report: which operation it concerns, whether its extent is unknown, and the
 * transfer snapshot with the bytes received and the announced total. All three values are fixed at
 * construction.
 */
using System;

namespace Brarovo.Deployment.Update
{
    public sealed class UpdaterProgressChangedEventArgs : EventArgs
    {
        public UpdaterProgressChangedEventArgs(UpdaterOperationType operationType, bool isIndeterminate, DownloadProgressInfo downloadProgressInfo)
        {
            OperationType = operationType;
            IsIndeterminate = isIndeterminate;
            DownloadProgressInfo = downloadProgressInfo;
        }

        public UpdaterOperationType OperationType { get; }
        public bool IsIndeterminate { get; }
        public DownloadProgressInfo DownloadProgressInfo { get; }
    }
}
