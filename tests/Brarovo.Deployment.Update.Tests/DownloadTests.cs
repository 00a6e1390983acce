/*
 * Exercises EnsureUpdateOnStorage against a local TestServer. It covers a full download, failures
 * from an empty, missing or escaping file, and pausing, resuming and cancelling mid-transfer.
 * StartHeldDownload makes the server send half of a 2000-byte file and then wait on letGo, so the
 * test can act while the transfer sits between chunks; sent signals that the rest has gone out.
 * Events are collected in concurrent queues because they may arrive on other threads. Dispose
 * stops the server and deletes the updater's storage root.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Brarovo.Deployment.Update.Tests
{
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// Server paths differ from storage paths: r/tools/tool.exe on the server is stored as
        /// Tools/tool.exe.
        /// </summary>
        private const string Manifest = "[2.0.0.0]\nr/Setup.exe=Setup.exe\nr/tools/tool.exe=Tools/tool.exe\n";
        private readonly Updater updater = new Updater(RmsComponentType.Front, "download-" + Guid.NewGuid());
        private readonly ConcurrentQueue<DownloadProgressInfo> progress = new ConcurrentQueue<DownloadProgressInfo>();
        private readonly ConcurrentQueue<UpdaterStatusType> statuses = new ConcurrentQueue<UpdaterStatusType>();
        private readonly TaskCompletionSource letGo = new TaskCompletionSource(), sent = new TaskCompletionSource();
        private DeploymentUpdateContext context;
        private TestServer server;

        public DownloadTests()
        {
            updater.UpdaterProgressChanged += (sender, e) => progress.Enqueue(e.DownloadProgressInfo);
            updater.UpdaterStatusChanged += (sender, e) => statuses.Enqueue(e.Status);
        }

        [Fact]
        public async Task DownloadsTheReleaseIntoItsFolderAndRemovesOtherVersions()
        {
            server = TestServer.Files(new Dictionary<string, string>
            {
                ["updates.ini"] = Manifest, ["r/Setup.exe"] = "setup", ["r/tools/tool.exe"] = "the tool",
            });
            var release = await LatestRelease();
            // A folder for version 1.0 plays an earlier download, which storing 2.0 must remove.
            var otherVersion = Directory.CreateDirectory(updater.GetTargetDirectory(new Version(1, 0, 0, 0))).FullName;
            Assert.False(updater.IsUpdateReady(release));

            await updater.EnsureUpdateOnStorage(context, release);

            var target = updater.GetTargetDirectory(release.Version);
            Assert.Equal("setup", File.ReadAllText(Path.Combine(target, "Setup.exe")));
            // The engine sets the execute bit on .exe files when not on Windows.
            Assert.True(File.GetUnixFileMode(Path.Combine(target, "Setup.exe")).HasFlag(UnixFileMode.UserExecute));
            Assert.Equal("the tool", File.ReadAllText(Path.Combine(target, "Tools/tool.exe")));
            Assert.True(updater.IsUpdateReady(release));
            Assert.Equal(UpdaterStatusType.Complete, updater.Status);
            // "the tool" is 8 bytes, so the final report for tool.exe reads 8 of 8.
            await TestServer.Until(() => progress.Any(info => info.FileName == Path.Combine(target, "Tools/tool.exe") && info.BytesReceived == 8 && info.TotalBytes == 8));
            Assert.False(Directory.Exists(otherVersion));
        }

        /// <summary>
        /// An empty tool.exe fails the manifest's nonzero-length validator, and a missing one fails
        /// its request. "../tool.exe" resolves outside the release folder and is refused before any
        /// download.
        /// </summary>
        [Theory]
        [InlineData("", typeof(UpdateBinariesCorruptedException))]
        [InlineData(null, typeof(WebException))]
        [InlineData("the tool", typeof(IOException), "../tool.exe")]
        public async Task AnEmptyMissingOrOutsideFileEndsInError(string tool, Type expected, string name = "Tools/tool.exe")
        {
            var files = new Dictionary<string, string> { ["updates.ini"] = Manifest.Replace("Tools/tool.exe", name), ["r/Setup.exe"] = "setup" };
            if (tool != null) files["r/tools/tool.exe"] = tool;
            server = TestServer.Files(files);
            var release = await LatestRelease();

            await Assert.ThrowsAsync(expected, () => updater.EnsureUpdateOnStorage(context, release));

            Assert.Equal(UpdaterStatusType.Error, updater.Status);
            Assert.IsType(expected, updater.InternalError);
            // Nothing may have been written at the storage root's tool.exe, where the escaping
            // name points.
            Assert.False(File.Exists(Path.Combine(updater.UpdatesStorageRootPath, "tool.exe")));
        }

        [Fact]
        public async Task PausesAndResumesTheTransfer()
        {
            var (download, release) = await StartHeldDownload();

            // The pause is taken while the server holds the second half. No report past 1000 bytes
            // may appear after that half is released, which shows the chunk was held.
            Assert.True(updater.TryPause());
            Assert.Equal(UpdaterStatusType.Pause, updater.Status);
            await LetTheSecondHalfGo();
            Assert.DoesNotContain(progress, info => info.BytesReceived > 1000);

            updater.Resume();
            await download;

            // Downloading is expected twice, once at the start and once on resume.
            await TestServer.Until(() => statuses.Count(status => status == UpdaterStatusType.Downloading) == 2);
            Assert.Equal(UpdaterStatusType.Complete, updater.Status);
            Assert.Equal(2000, new FileInfo(Path.Combine(updater.GetTargetDirectory(release.Version), "big.bin")).Length);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task CancelAbortsTheTransferPausedOrNot(bool paused)
        {
            var (download, _) = await StartHeldDownload();
            if (paused)
            {
                updater.TryPause();
                await LetTheSecondHalfGo();
            }

            // Cancel must end the download with OperationCanceledException and the Abort status in
            // both cases: while a read waits on the server, and while the paused transfer waits on
            // its gate. The 10-second WaitAsync turns a hang into a failure.
            updater.Cancel();

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => download.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal(UpdaterStatusType.Abort, updater.Status);
            // In the unpaused case letGo was never set, and this releases the server's handler.
            // TrySetResult does no harm when it is already set.
            letGo.TrySetResult();
        }

        public void Dispose()
        {
            server?.Dispose();
            if (Directory.Exists(updater.UpdatesStorageRootPath)) Directory.Delete(updater.UpdatesStorageRootPath, true);
        }

        private async Task<ReleaseInfo> LatestRelease()
        {
            // The context needs the current server's Uri, so this must run after server is
            // assigned.
            context = new DeploymentUpdateContext(new Version(1, 0), server.Uri);
            updater.RegisterReleaseProvider(new ServerManifestReleaseInfoProvider(new Uri(server.Uri, "updates.ini")));
            return (await updater.GetUpdateInfoAsync(context)).LatestRelease;
        }

        /// <summary>Starts downloading big.bin, whose last 1000 bytes the server holds until <see cref="LetTheSecondHalfGo"/>.</summary>
        private async Task<(Task, ReleaseInfo)> StartHeldDownload()
        {
            server = new TestServer(async request =>
            {
                var response = request.Response;
                if (request.Request.Url.AbsolutePath == "/updates.ini")
                {
                    await response.OutputStream.WriteAsync("[2.0.0.0]\nbig.bin=big.bin\n"u8.ToArray());
                    return;
                }
                // Announces 2000 bytes, so TotalBytes reads 2000. It then sends 1000 zero bytes
                // and waits on letGo before sending the rest.
                response.ContentLength64 = 2000;
                await response.OutputStream.WriteAsync(new byte[1000]);
                await letGo.Task;
                await response.OutputStream.WriteAsync(new byte[1000]);
                sent.SetResult();
            });
            var release = await LatestRelease();
            var download = updater.EnsureUpdateOnStorage(context, release);
            // Returns only after 1000 bytes are reported, so the caller acts mid-transfer.
            await TestServer.Until(() => progress.Any(info => info.BytesReceived == 1000));
            return (download, release);
        }

        /// <summary>Waits until the server has sent the second half, and a little for the updater to take it.</summary>
        private async Task LetTheSecondHalfGo()
        {
            letGo.SetResult();
            await sent.Task;
            await Task.Delay(300);
        }
    }
}
