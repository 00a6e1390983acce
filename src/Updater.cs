/*
 * Downloads release files for a version into a per-version folder under the machine-wide
 * application data directory and then launches the installer found among them. The caller first
 * gathers release information from registered providers with GetUpdateInfoAsync. It then calls
 * EnsureUpdateOnStorage to download and validate a release, and finally ApplyAsync to start it.
 * Status changes go through a Progress<T> into the UpdaterStatusChanged event, and download
 * progress is passed to UpdaterProgressChanged. Failures are recorded in InternalError, and
 * Cancel, TryPause and Resume act on the batch or token source that the most recent guarded
 * operation stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.Deployment.Update
{
    public sealed class Updater
    {
        private const string UpdateIniFileName = "updates.ini";
        private const string UpdateCmdFileName = "Update.cmd";
        private const string DefaultUpdatesDirectoryName = @"braratro\Updates";
        /// <remarks>
        /// passive - progress bars but no UI
        /// UPDATE_SERVER - update url
        /// RESTART_FRONT - restart front after update.
        /// RESTART_OFFICE - restart office after update.
        /// </remarks>
        private const string InstallerAutoUpdateParametersFormat = @"/passive UPDATE_SERVER={0} {1}";
        /// <summary>
        /// Appended after the update server in the installer arguments so that the installer
        /// restarts the component that started the update.
        /// </summary>
        private const string RestartFrontParameter = @"RESTART_FRONT=TRUE";
        private const string RestartOfficeParameter = @"RESTART_OFFICE=TRUE";
        private const string RestartAgentParameter = @"RESTART_AGENT=TRUE";
        /// <summary>
        /// The leading space and the quotes keep the restart context as one argument even if it
        /// contains spaces.
        /// </summary>
        private const string RestartContextParameterFormat = @" ""RestartContext={0}""";

        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(Updater));

        #region fields

        private DownloadManager downloadManager;
        /// <summary>
        /// Built on first use, so UpdatesStorageRootPath is already set by the constructor when the
        /// manager receives it.
        /// </summary>
        private DownloadManager DownloadManager => downloadManager ?? (downloadManager = GetDownloadManager());

        private readonly RmsComponentType updateInitiator;

        /// <summary>
        /// Replaced at the start of every guarded operation, so Cancel only reaches the operation
        /// started most recently.
        /// </summary>
        private CancellationTokenSource cancelationSource;
        private IDownloadFileBatch currentJob;
        /// <summary>
        /// Volatile because downloads continue on thread-pool threads while callers on other
        /// threads read IsUpdating.
        /// </summary>
        private volatile UpdaterStatusType status;
        private readonly IProgress<UpdaterStatusType> statusUpdateInvoker;

        /// <summary>
        /// Maps the initiating component to its restart switch. An initiator that is not one of
        /// these four keys makes GetUpdateParams throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<RmsComponentType, string> ComponentRestartParameter = new Dictionary<RmsComponentType, string>
        {
            {RmsComponentType.Unknown,""},
            {RmsComponentType.Agent, RestartAgentParameter},
            {RmsComponentType.Front, RestartFrontParameter},
            {RmsComponentType.Office, RestartOfficeParameter},
        };

        private readonly List<IReleaseInfoProvider> providers = new List<IReleaseInfoProvider>();

        #endregion

        #region public members

        public string UpdatesStorageRootPath { get; }
        /// <summary>
        /// Queried only when no provider has been registered. It points at the update manifest by a
        /// relative URI.
        /// </summary>
        public IReleaseInfoProvider DefaultReleaseProvider { get; set; } = new ServerManifestReleaseInfoProvider(new Uri(UpdateIniFileName, UriKind.Relative));
        public int UpdateRetryCount = 3;
        public TimeSpan UpdateRetryInterval = TimeSpan.FromMinutes(1);

        public UpdaterStatusType Status
        {
            get { return status; }
            // Assigning the current value again is ignored, so listeners get one report for each
            // real change. Reports go through Progress<T>, which posts to the synchronization
            // context captured in the constructor, so the event may arrive after the setter has
            // returned.
            private set
            {
                if (status == value) return;
                status = value;
                statusUpdateInvoker.Report(status);
            }
        }
        public string Version { get; private set; }


        public bool IsUpdating
        {
            get
            {
                // Only the loading and downloading states count as busy. Pause is not busy, which
                // lets Resume restart a paused batch, and any status not listed here throws.
                switch (Status)
                {
                    case UpdaterStatusType.NotExecuted:
                    case UpdaterStatusType.Pause:
                    case UpdaterStatusType.Abort:
                    case UpdaterStatusType.Error:
                    case UpdaterStatusType.Complete:
                    case UpdaterStatusType.UpdateVersionResolved:
                        return false;
                    case UpdaterStatusType.LoadingUpdateInfo:
                    case UpdaterStatusType.Downloading:
                        return true;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(Status), Status, null);
                }
            }
        }

        public Exception InternalError { get; private set; }
        #endregion

        public Updater(RmsComponentType updateInitiator) : this(updateInitiator, string.Empty)
        {
        }

        public Updater(RmsComponentType updateInitiator, string productUpdateSubfolder)
        {
            // Runs before statusUpdateInvoker is assigned, and the setter returns without
            // reporting when the value is unchanged.
            this.Status = UpdaterStatusType.NotExecuted;
            this.updateInitiator = updateInitiator;
            statusUpdateInvoker = new Progress<UpdaterStatusType>(OnUpdaterStatusChanged);
            // With the default empty subfolder, Path.Combine drops the empty segment and the root
            // is the shared updates directory itself.
            UpdatesStorageRootPath = GetUpdatesStorePath(productUpdateSubfolder);
        }

        public Updater RegisterReleaseProvider(IReleaseInfoProvider provider)
        {
            // Duplicates are ignored so that a provider is not queried twice. Returning this
            // allows registrations to be chained.
            if (!providers.Contains(provider)) providers.Add(provider);
            return this;
        }

        /// <summary>
        /// Gets <see cref="UpdateInfo"/> from registered prooviders.
        /// If no provider is registered, <see cref="DefaultReleaseProvider"/> will be invoked.
        /// Providers substitutes one another in same sequence as thay are registered (First registered will be first invoked).
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public Task<UpdateInfo> GetUpdateInfoAsync(DeploymentUpdateContext ctx)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));

            return ExceptionGuardAsync(async () =>
            {
                Status = UpdaterStatusType.LoadingUpdateInfo;
                var currentVersion = ctx.CurrentVersion;

                // All registered providers are started at once and awaited together with
                // Task.WhenAll. Their release lists are flattened in registration order before
                // UpdateInfo.Create receives them together with the current version.
                var providersSequence = providers.Any()
                    ? providers.AsEnumerable()
                    : new[] { DefaultReleaseProvider };

                var requests = await Task.WhenAll(providersSequence.Select(async provider => await provider.GetReleaseInfo().ConfigureAwait(false)));

                var result = UpdateInfo.Create(currentVersion, requests.SelectMany(items => items));

                // Status goes back to NotExecuted on success, while a failure leaves Error or
                // Abort set by ExceptionGuardAsync.
                Status = UpdaterStatusType.NotExecuted;
                return result;

            });
        }
        public bool IsUpdateReady(ReleaseInfo target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var updatePath = GetTargetDirectory(target.Version);
            if (!Directory.Exists(updatePath)) return false;
            // Each Content entry maps a key to a file name relative to the version folder. Every
            // file must exist and pass EntryValidator, and the checks run in parallel. An empty
            // Content counts as ready as long as the folder exists.
            return target.Content.AsParallel().All(pair => {
                var batchFilePath = Path.Combine(updatePath, pair.Value);
                return File.Exists(batchFilePath) && target.EntryValidator(pair.Key, batchFilePath);
            });
        }

        public async Task ApplyAsync(DeploymentUpdateContext ctx, ReleaseInfo release)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            if (release == null) throw new ArgumentNullException(nameof(release));

            var updateDir = GetTargetDirectory(release.Version);
            // Content values are turned into full paths in the version folder. The installer is
            // chosen from these paths by InvokeUpdateAsync.
            string[] updateFiles = release.Content.Values.Select(s => Path.Combine(updateDir, s)).ToArray();

            // Unlike the other operations, failures here are recorded and logged but not rethrown,
            // so callers must inspect Status or InternalError.
            try
            {
                await InvokeUpdateAsync(ctx, updateFiles);
            }
            catch (UpdateLaunchingFailedException e)
            {
                Log.Error($"Error while running update: {e.Message}");
                this.InternalError = e;
                Status = UpdaterStatusType.Error;
            }
            catch (Exception e)
            {
                Log.Error(e);
                this.InternalError = e;
                Status = UpdaterStatusType.Error;
            }
        }

        public string GetTargetDirectory(Version version) => Path.Combine(UpdatesStorageRootPath, FileHelper.NormalizeFileName(version.ToString(), ' '));

        public Task EnsureUpdateOnStorage(DeploymentUpdateContext ctx, ReleaseInfo target)
        {
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            if (target == null) throw new ArgumentNullException(nameof(target));
            // A paused batch does not count as updating, so a new download can start while an old
            // batch is only suspended.
            if(IsUpdating) throw new InvalidOperationException("Updater is already running an update procedure.");
            // Each Content key is turned into a download URI by the context, and the value becomes
            // the local file name. The validator ignores the returned file list and calls
            // IsUpdateReady again, which also runs EntryValidator on every file.
            return ExceptionGuardAsync(() => InternalEnsureUpdateAsync(target.Version.ToString(), target.Content.ToDictionary(pair => ctx.GetFileLocationUri(pair.Key), pair => pair.Value), 
                files => IsUpdateReady(target)));
        }
        
        /// <summary>
        /// Every guarded operation gets a fresh token source, and every failure is logged and
        /// rethrown. Cancellation sets Abort without touching InternalError. Other failures set
        /// Error and store the exception, which for AggregateException is its first inner
        /// exception.
        /// </summary>
        private async Task<T> ExceptionGuardAsync<T>(Func<Task<T>> action)
        {
            cancelationSource = new CancellationTokenSource();
            try
            {
                return await action();
            }
            catch (IOException ioe)
            {
                InternalError = ioe;
                Status = UpdaterStatusType.Error;
                Log.Error("IO Error: " + ioe.Message, ioe);
                throw;
            }
            catch (UpdateBinariesCorruptedException ioe)
            {
                InternalError = ioe;
                Status = UpdaterStatusType.Error;
                Log.Error("IO Error: " + ioe.Message, ioe);
                throw;
            }
            catch (OperationCanceledException oce)
            {
                Status = UpdaterStatusType.Abort;
                Log.Warn($"Operation canceled: {oce.Message}", oce);
                throw;
            }
            catch (WebException we)
            {
                InternalError = we;
                Status = UpdaterStatusType.Error;
                Log.Error("Web error: " + we.Message, we);
                throw;
            }
            catch (AggregateException ae)
            {
                // An AggregateException whose first inner exception is a cancellation is treated
                // like a direct cancellation.
                var oce = ae.InnerException as OperationCanceledException;
                if (oce != null)
                {
                    Status = UpdaterStatusType.Abort;
                    Log.Warn($"Operation canceled: {oce.Message}", oce);
                    throw;
                }
                InternalError = ae.InnerException;
                Status = UpdaterStatusType.Error;
                Log.Error("Error during update: " + ae.Message, ae);
                throw;
            }
            catch (Exception ex)
            {
                InternalError = ex;
                Status = UpdaterStatusType.Error;
                Log.Error("Unhandled exception: " + ex.Message, ex);
                throw;
            }
        }

        #region internals

        private DownloadManager GetDownloadManager()
        {
            return new DownloadManager(new BuiltinDownloadEngine(), UpdatesStorageRootPath);
        }

        /// <summary>
        /// Returns the paths reported by the batch run. The id names the batch and is the folder
        /// name kept by CleanupUpdates.
        /// </summary>
        private async Task<string[]> InternalEnsureUpdateAsync(string id, IDictionary<Uri, string> payload, Func<IEnumerable<string>, bool> validator = null)
        {
            Log.Info("Downloading installer files started");
            this.Version = id;
            // These are two separate assignments with different values, so listeners get both the
            // resolved-version and the downloading notifications.
            this.Status = UpdaterStatusType.UpdateVersionResolved;
            this.Status = UpdaterStatusType.Downloading;

            this.currentJob = await DownloadManager.QueueBatchAsync(id, payload);

            // ConfigureAwait(false) lets the rest of the method run on a pool thread. Status
            // reports still reach listeners through the captured Progress<T> context.
            var requestedFiles = await this.currentJob.Run(new Progress<DownloadProgressInfo>(info => OnUpdaterProgressChanged(UpdaterOperationType.DownloadingInstallerExecutable, false, info)), cancelationSource.Token).ConfigureAwait(false);

            if (validator != null && !validator(requestedFiles)) {
                // This exception is mapped to Error by ExceptionGuardAsync before it propagates to
                // the caller.
                throw new UpdateBinariesCorruptedException("Download result verification is failed");
            }
            // Cleanup runs only after validation succeeds, so older version folders survive a
            // failed or cancelled download.
            CleanupUpdates(id);
            this.Status = UpdaterStatusType.Complete;
            return requestedFiles;

        }

        /// <summary>
        /// Does nothing before the first guarded operation has created a token source.
        /// </summary>
        public void Cancel()
        {
            Log.Info("Update procedure canceling");
            this.cancelationSource?.Cancel();
        }

        /// <summary>
        /// Sets Pause whether or not a batch exists and always returns true.
        /// </summary>
        public bool TryPause()
        {
            Log.Info("TryPause operation initiated");
            currentJob?.Suspend();
            Status = UpdaterStatusType.Pause;

            return true;
        }

        public void Resume()
        {
            // Returns early while loading or downloading and when no batch has been queued. The
            // status is set before the job resumes, so IsUpdating is already true when progress
            // restarts.
            if (IsUpdating || currentJob == null) return;
            Log.Info("Resume operation initiated");
            Status = UpdaterStatusType.Downloading;
            currentJob.Resume();
        }

        private void CleanupUpdates(string target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            // Only top-level folders are considered, and their names are compared
            // case-insensitively with the kept id. Files such as Update.cmd are untouched, and a
            // folder that cannot be deleted is logged and skipped so the other deletions continue.
            Directory.EnumerateDirectories(UpdatesStorageRootPath, "*", SearchOption.TopDirectoryOnly)
                .Where(s => !target.Equals(Path.GetFileName(s), StringComparison.InvariantCultureIgnoreCase))
                .AsParallel()
                .ForAll(s =>
                {
                    Log.Debug("Removing content from: " + s);
                    try
                    {
                        Directory.Delete(s, true);
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"Cleanup error: [{e.GetType().Name}] {e.Message}");
                    }
                });
        }


        private static string GetUpdatesStorePath(string productUpdateSubfolder)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DefaultUpdatesDirectoryName, productUpdateSubfolder);
        }

        private string GetUpdateParams(DeploymentUpdateContext context)
        {
            var sb = new StringBuilder();
            // For an update URI U and the Front initiator this yields "/passive UPDATE_SERVER=U
            // RESTART_FRONT=TRUE". For the Unknown initiator the trailing switch is empty.
            sb.AppendFormat(InstallerAutoUpdateParametersFormat, context.UpdateUri, ComponentRestartParameter[updateInitiator]);
            if (context.ClientRestartContext != null) sb.AppendFormat(RestartContextParameterFormat, context.ClientRestartContext);
            return sb.ToString();
        }

        private async Task InvokeUpdateAsync(DeploymentUpdateContext context, string[] requestedFiles)
        {
            // Only existing .exe files are kept, ordered by the length of their directory path, so
            // files nearer the version folder come first. The OrderBy is stable, so files in the
            // same directory keep their Content order.
            var executables = requestedFiles.Where(s => !string.IsNullOrEmpty(s) && ".exe".Equals(Path.GetExtension(s), StringComparison.InvariantCultureIgnoreCase) && File.Exists(s))
                .OrderBy(s => Path.GetDirectoryName(s)?.Length ?? 0)
                .ToArray();

            // The installer is chosen in this order: the first file whose name starts with
            // "Setup", then UpdateLoader.exe, then any executable. If none exists, an
            // InvalidOperationException is thrown, which ApplyAsync records as Error.
            var startupFile = executables.FirstOrDefault(s => Path.GetFileName(s).StartsWith("Setup", StringComparison.InvariantCultureIgnoreCase));

            if(startupFile == null)
            {
                startupFile = executables.FirstOrDefault(s => "UpdateLoader.exe".Equals(Path.GetFileName(s), StringComparison.InvariantCultureIgnoreCase))
                    ?? executables.FirstOrDefault()
                    ?? throw new InvalidOperationException("There is no setup executable in batch");
            }

            var installerParams = GetUpdateParams(context);
            Log.InfoFormat("Starting installer executable process; FilePath: '{0}'; Params: {1}; SpecialUserCredentials: {2}; Domain: '{3}'; UserName: '{4}'",
                startupFile, installerParams, context.Credential != null, context.Credential?.Domain, context.Credential?.UserName);
            // The command file is written before either launch path is tried. A write failure is
            // logged and does not stop the launch.
            CreateCommandFile(startupFile, installerParams);

            //#29417 Если Autoupdate сервис запущен, он обязан сам запустить обновление. Нельзя отказываться от его услуг, если он запущен
            if (IsAutoUpdatePossible())
            {
                Log.Info("Trying to invoke autoupdate service");

                // If the call itself fails, the code falls through to a direct start. If the
                // service answers but reports anything other than Success, an
                // UpdateLaunchingFailedException is thrown and no direct start is attempted.
                var (success, result) = await UpdateServiceCaller.TryInvokeAsync(startupFile, installerParams);
                if (success)
                {
                    switch (result.ExecutionResult)
                    {
                        case RunApplicationResult.ExecuteApplicationResult.Success:
                            return; //exit from the method - update task was successfully delegated to the autoupdate service
                        case RunApplicationResult.ExecuteApplicationResult.UnknownError:
                            throw new UpdateLaunchingFailedException("Autoupdate service invocation error", result.Error);
                        default:
                            throw new UpdateLaunchingFailedException($"Autoupdate service encountered  a error ({result?.ExecutionResult}, ExitCode = {result?.ExitCode}).", null);
                    }
                }
                Log.Warn("Autoupdate service is failed to run update.");
            }
            else
            {
                Log.Warn("Autoupdate service is not running or installed!");
            }


            // A direct start needs either a user-interactive session or an elevated identity.
            // Otherwise the launch fails here without starting a process.
            if (!Environment.UserInteractive && !WindowsIdentity.GetCurrent().IsElevated())
                throw new UpdateLaunchingFailedException("Running update in non elevated and non user interactive session is imposssible.", null);

            //#28624 Если же не запустились через Autoupdate, то мы не имеем другого выбора, кроме как запустить через обычное приложение
            //#23151 Пускаем без прав
            try
            {
                Log.Info("Running update as regular application.");
                var psi = GetProcessStartInfo(startupFile, installerParams, context.Credential);
                // The process is started without waiting for it, so success only means the
                // installer was started.
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                // Wrapping the error lets ApplyAsync log it through its dedicated
                // UpdateLaunchingFailedException branch.
                throw new UpdateLaunchingFailedException("Error when starting update executable", ex);
            }
        }

        #region Events
        public event EventHandler<UpdaterStatusChangedEventArgs> UpdaterStatusChanged;
        public event EventHandler<UpdaterProgressChangedEventArgs> UpdaterProgressChanged;
        #endregion

        private void OnUpdaterStatusChanged(UpdaterStatusType statusType)
        {
            // Called through the Progress<T> created in the constructor, so it runs on that
            // constructor's synchronization context when one exists.
            UpdaterStatusChanged?.Invoke(this, new UpdaterStatusChangedEventArgs(statusType));
        }

        private void OnUpdaterProgressChanged(UpdaterOperationType operationType, bool isIndeterminate, DownloadProgressInfo downloadProgressInfo)
        {
            // Download progress is always reported as the installer-executable operation with a
            // determinate indicator.
            UpdaterProgressChanged?.Invoke(this, new UpdaterProgressChangedEventArgs(operationType, isIndeterminate, downloadProgressInfo));
        }

        #endregion

        #region static members

        private static ProcessStartInfo GetProcessStartInfo(string fileName, string arguments, NetworkCredential credential = null)
        {
            // UseShellExecute must be false for the UserName, Password and Domain settings below
            // to take effect. The working directory is the installer's own folder.
            var processStartInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(fileName),
            };

            if (credential != null)
            {
                Log.Info("Setting special user credentials");
                // Before the installer is started under the other account, that account gets
                // inheritable full control of the installer folder.
                AddDirectorySecurity(processStartInfo.WorkingDirectory, credential.UserName, FileSystemRights.FullControl, AccessControlType.Allow);
                processStartInfo.UserName = credential.UserName;

                // An empty password is not set at all, and an empty domain is left unset as well.
                if (credential.SecurePassword != null && credential.SecurePassword.Length > 0)
                    processStartInfo.Password = credential.SecurePassword;

                if (!string.IsNullOrEmpty(credential.Domain)) 
                    processStartInfo.Domain = credential.Domain;
            }

            return processStartInfo;
        }

        /// <summary>
        /// Разрешает доступ определенному пользователю на определенные действия 
        /// </summary>
        /// <param name="path">Путь к папке</param>
        /// <param name="account">Учетная запись</param>
        /// <param name="rights">Достпные действия</param>
        /// <param name="controlType">Тип доступа</param>
        private static void AddDirectorySecurity(string path, string account, FileSystemRights rights, AccessControlType controlType)
        {
            // добавление доступа для каталога
            var di = new DirectoryInfo(path);
            // The ACL is read, extended and written back, so existing entries are kept and the new
            // rule is added to them.
            var ds = di.GetAccessControl();
            // ObjectInherit together with ContainerInherit makes the rule apply to files and
            // subfolders as well as the folder itself.
            ds.AddAccessRule(new FileSystemAccessRule(account, rights, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, controlType));
            di.SetAccessControl(ds);
        }

        private void CreateCommandFile(string filePath, string arguments)
        {
            var sb = new StringBuilder();
            // Code page 65001 is UTF-8. It matches File.WriteAllText's default UTF-8 encoding, so
            // non-ASCII paths run correctly when the script is executed.
            sb.AppendLine(@"@chcp 65001");
            // The installer path is quoted because it may contain spaces. The arguments are
            // appended exactly as GetUpdateParams built them.
            sb.AppendLine("\"" + filePath + "\" " + arguments);

            var cmdFile = Path.Combine(UpdatesStorageRootPath, UpdateCmdFileName);

            Log.Info($"Creating file '{cmdFile}', Content:{Environment.NewLine}{sb}");

            try
            {
                // Overwrites any earlier script in the storage root, so only the latest launch
                // command is kept.
                File.WriteAllText(cmdFile, sb.ToString());
                Log.Info("File successfully created");
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Error("Error creating file", e);
            }

        }

        /// <summary>
        /// Проверяет, можно ли запустить обновление через вспомогательный сервис Autoupdate
        /// Это возможно, если он установлен и запущен
        /// </summary>
        /// <returns>Возвращает true, если обновление можно запустить без UAC и пароля</returns>
        public static bool IsAutoUpdatePossible()
        {
            // Only the process list is checked: the result is true when any running process name
            // starts with the fixed prefix, using a case-sensitive, culture-sensitive comparison.
            return Process.GetProcesses().FirstOrDefault(process => process.ProcessName.StartsWith("Brarovo.Troubleshooter.Service")) != null;
        }

        #endregion
    }
}
