/*
 * Checks how GetUpdateInfoAsync gathers releases. Releases from several registered manifest
 * providers are merged. With no provider registered, an updates.ini beside the application is
 * read. A manifest that can't be fetched ends in the Error status with its exception kept.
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
    public class CheckForUpdatesTests
    {
        private readonly Updater updater = new Updater(RmsComponentType.Front, "check-" + Guid.NewGuid());

        [Fact]
        public async Task MergesTheRegisteredProvidersNewerReleases()
        {
            // Manifest a lists 5.0, which equals the current version and is dropped, and 5.2.
            // Manifest b, with CRLF line ends, lists 5.1, a second 5.2 and 4.9. The expected
            // result is 5.2 then 5.1, with 5.2's files taken from a, the provider registered
            // first.
            using var server = TestServer.Files(new Dictionary<string, string>
            {
                ["a/updates.ini"] = "; first\n[5.0.0.0]\nSetup.exe=Setup.exe\n\n[5.2.0.0]\nfiles/5.2/Setup.exe = Setup.exe\nfiles/5.2/tool.exe=Tools/tool.exe\n",
                ["b/updates.ini"] = "[5.1.0.0]\r\nSetup.exe=Setup.exe\r\n[5.2.0.0]\r\nother.exe=other.exe\r\n[4.9.0.0]\r\nSetup.exe=Setup.exe\r\n",
            });
            var statuses = new ConcurrentQueue<UpdaterStatusType>();
            updater.UpdaterStatusChanged += (sender, e) => statuses.Enqueue(e.Status);
            updater.RegisterReleaseProvider(new ServerManifestReleaseInfoProvider(new Uri(server.Uri, "a/updates.ini")))
                .RegisterReleaseProvider(new ServerManifestReleaseInfoProvider(new Uri(server.Uri, "b/updates.ini")));

            var info = await updater.GetUpdateInfoAsync(new DeploymentUpdateContext(new Version(5, 0, 0, 0), server.Uri));

            Assert.Equal(new[] { new Version(5, 2, 0, 0), new Version(5, 1, 0, 0) }, info.Releases.Select(release => release.Version));
            Assert.Same(info.Releases[0], info.LatestRelease);
            // The spaces around '=' in a's "files/5.2/Setup.exe = Setup.exe" are trimmed from both
            // the key and the value.
            Assert.Equal(new Dictionary<string, string> { ["files/5.2/Setup.exe"] = "Setup.exe", ["files/5.2/tool.exe"] = "Tools/tool.exe" }, info.LatestRelease.Content);
            // LoadingUpdateInfo must have been raised, yet Status reads NotExecuted once the check
            // has returned.
            await TestServer.Until(() => statuses.Contains(UpdaterStatusType.LoadingUpdateInfo));
            Assert.Equal(UpdaterStatusType.NotExecuted, updater.Status);
        }

        [Fact]
        public async Task ReadsUpdatesIniBesideTheApplicationWithNoProviderRegistered()
        {
            // The manifest is written into the application's base folder, where the updater is
            // expected to find updates.ini. The finally block removes it so no other test reads
            // it.
            var manifest = Path.Combine(AppContext.BaseDirectory, "updates.ini");
            File.WriteAllText(manifest, "[7.1.0.0]\nSetup.exe=Setup.exe\n");
            try
            {
                var info = await updater.GetUpdateInfoAsync(new DeploymentUpdateContext(new Version(7, 0), new Uri("http://127.0.0.1/")));

                Assert.Equal(new Version(7, 1, 0, 0), info.LatestRelease.Version);
            }
            finally
            {
                File.Delete(manifest);
            }
        }

        [Fact]
        public async Task AManifestThatCantBeReadEndsInError()
        {
            // The server holds no files, so fetching updates.ini fails. The WebException must
            // propagate and also be kept as InternalError, alongside the Error status.
            using var server = TestServer.Files(new Dictionary<string, string>());
            updater.RegisterReleaseProvider(new ServerManifestReleaseInfoProvider(new Uri(server.Uri, "updates.ini")));

            await Assert.ThrowsAsync<WebException>(() => updater.GetUpdateInfoAsync(new DeploymentUpdateContext(new Version(1, 0), server.Uri)));

            Assert.Equal(UpdaterStatusType.Error, updater.Status);
            Assert.IsType<WebException>(updater.InternalError);
        }
    }
}
