/*
 * Carries the status an updater has moved into, for UpdaterStatusChanged handlers.
 */
using System;

namespace Brarovo.Deployment.Update
{
    public sealed class UpdaterStatusChangedEventArgs : EventArgs
    {
        public UpdaterStatusChangedEventArgs(UpdaterStatusType status)
        {
            Status = status;
        }

        public UpdaterStatusType Status { get; }
    }
}
