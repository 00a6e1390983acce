/*
 * Kinds of work a progress event reports; downloading is the only one.
 */
namespace Brarovo.Deployment.Update
{
    public enum UpdaterOperationType
    {
        DownloadingInstallerExecutable
    }
}
