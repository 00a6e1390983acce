/*
 * Drives ApplyAsync against releases whose files are shell scripts written straight into the
 * release's storage folder, so no server is involved. Each test gets a fresh Updater with a unique
 * name, a 1.0 context and a 2.0 release to apply. Dispose deletes the storage root afterwards. The
 * scripts record the arguments they were started with. This lets the setup's command line be
 * checked both when the updater starts it and when the local autoupdate service does.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Brarovo.Deployment.Update.Tests
{
    /// <summary>Its tests run one at a time, so that none sees another's autoupdate service.</summary>
    public class ApplyTests : IDisposable
    {
        /// <summary>An installer that writes its arguments, a line each, beside itself.</summary>
        private const string WritesItsArguments = "printf '%s\\n' \"$@\" > \"$0.args\"";
        private readonly Updater updater = new Updater(RmsComponentType.Front, "apply-" + Guid.NewGuid());
        private readonly DeploymentUpdateContext context = new DeploymentUpdateContext(new Version(1, 0), new Uri("http://127.0.0.1/updates/")) { ClientRestartContext = "tab 2" };
        private readonly ReleaseInfo release = new ReleaseInfo { Version = new Version(2, 0), Content = new Dictionary<string, string>() };

        [Fact]
        public async Task StartsTheSetupWithTheInstallerArguments()
        {
            // Two more executables sit beside Setup.exe. The assertions expect Setup.exe to be the
            // one that gets the installer arguments.
            Installer("UpdateLoader.exe", WritesItsArguments);
            Installer("Tools/tool.exe", WritesItsArguments);
            var setup = Installer("Setup.exe", WritesItsArguments);

            await updater.ApplyAsync(context, release);

            // The setup may still be running when ApplyAsync returns, so the wait lasts until all
            // four argument lines are written.
            await TestServer.Until(() => File.Exists(setup + ".args") && File.ReadAllLines(setup + ".args").Length == 4);
            Assert.Equal(new[] { "/passive", "UPDATE_SERVER=http://127.0.0.1/updates/", "RESTART_FRONT=TRUE", "RestartContext=tab 2" }, File.ReadAllLines(setup + ".args"));
            // In Update.cmd the argument that holds a space is quoted; on the script's own command
            // line it arrives as a single argument.
            Assert.Contains($"\"{setup}\" /passive UPDATE_SERVER=http://127.0.0.1/updates/ RESTART_FRONT=TRUE \"RestartContext=tab 2\"",
                File.ReadAllText(Path.Combine(updater.UpdatesStorageRootPath, "Update.cmd")));
            Assert.NotEqual(UpdaterStatusType.Error, updater.Status);
        }

        [Fact]
        public async Task AReleaseWithNoExecutableEndsInError()
        {
            // With readme.txt as its only file, the release has nothing to run. ApplyAsync must
            // then end in Error without throwing.
            release.Content["readme.txt"] = "readme.txt";

            await updater.ApplyAsync(context, release);

            Assert.Equal(UpdaterStatusType.Error, updater.Status);
            Assert.NotNull(updater.InternalError);
        }

        [Fact]
        public async Task HandsTheInstallerToTheAutoupdateService()
        {
            var setup = Installer("Setup.exe", WritesItsArguments);
            using var service = Process.Start(Path.Combine(AppContext.BaseDirectory, "Brarovo.Troubleshooter.Service"));
            try
            {
                // Waits for IsAutoUpdatePossible to turn true after the service process starts,
                // before applying.
                await TestServer.Until(Updater.IsAutoUpdatePossible);

                await updater.ApplyAsync(context, release);

                Assert.True(File.Exists(setup + ".args"));
                Assert.NotEqual(UpdaterStatusType.Error, updater.Status);

                // A setup that exits with 3 makes the service answer "NonZeroExitCode|3|". The
                // updater must surface this as an UpdateLaunchingFailedException that names the
                // exit code.
                Installer("Setup.exe", "exit 3");
                await updater.ApplyAsync(context, release);

                Assert.Equal(UpdaterStatusType.Error, updater.Status);
                Assert.Contains("ExitCode = 3", Assert.IsType<UpdateLaunchingFailedException>(updater.InternalError).Message);
            }
            finally
            {
                // The service loops forever, so it is killed in the finally block even when an
                // assertion fails.
                service.Kill();
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(updater.UpdatesStorageRootPath)) Directory.Delete(updater.UpdatesStorageRootPath, true);
        }

        /// <summary>Writes a shell script as an installer of the release.</summary>
        private string Installer(string name, string script)
        {
            // The script goes into the folder GetTargetDirectory gives for the release version.
            // Its name is registered as both the Content key and the Content value.
            var path = Path.Combine(updater.GetTargetDirectory(release.Version), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "#!/bin/sh\n" + script + "\n");
            // Adding only the owner's execute bit is enough for the current user to run the
            // script.
            File.SetUnixFileMode(path, File.GetUnixFileMode(path) | UnixFileMode.UserExecute);
            release.Content[name] = name;
            return path;
        }
    }
}
