namespace Brarovo.Deployment.Update
{
    public enum UpdaterStatusType
    {
        /// <remarks>Must stay 0: Updater's constructor sets it before it can report a change.</remarks>
        NotExecuted = 0,
        /// <summary>
        /// CheckForUpdatesTests see this reported, while Status afterwards reads NotExecuted.
        /// </summary>
        LoadingUpdateInfo,
        UpdateVersionResolved,
        Downloading,
        Pause,
        Abort,
        Error,
        Complete
    }
}
