// The library's example. Arguments: the update server's URL, the current version, and an optional restart context.
using System;
using System.Threading.Tasks;
using log4net.Config;

namespace Brarovo.Deployment.Update.Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            BasicConfigurator.Configure();
            var serverUri = new Uri(args[0]);
            // Both args[0] and args[1] are required, and indexing throws when either is missing;
            // args[2] is optional.
            var context = new DeploymentUpdateContext(Version.Parse(args[1]), serverUri) { ClientRestartContext = args.Length > 2 ? args[2] : null };
            var updater = new Updater(RmsComponentType.Front, "Example");
            updater.UpdaterStatusChanged += (sender, e) => Console.WriteLine($"Status: {e.Status}");
            updater.UpdaterProgressChanged += (sender, e) => Console.WriteLine($"Progress: {e.DownloadProgressInfo.FileName} {e.DownloadProgressInfo.BytesReceived} of {e.DownloadProgressInfo.TotalBytes} bytes");
            updater.RegisterReleaseProvider(new ServerManifestReleaseInfoProvider(new Uri(serverUri, "updates.ini")));

            var release = (await updater.GetUpdateInfoAsync(context)).LatestRelease;
            if (release == null)
            {
                Console.WriteLine($"No release is newer than {context.CurrentVersion}.");
                return;
            }
            // The download runs only when IsUpdateReady says the release isn't stored yet.
            if (!updater.IsUpdateReady(release)) await updater.EnsureUpdateOnStorage(context, release);
            await updater.ApplyAsync(context, release);
            // ApplyAsync reports a failure through Status and InternalError rather than by
            // throwing, so both are printed here.
            Console.WriteLine($"Final status: {updater.Status}; internal error: {updater.InternalError}");
        }
    }
}
