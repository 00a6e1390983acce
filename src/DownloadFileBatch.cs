/*
 * Downloads a payload of source Uri → relative path pairs into one folder, one file after another.
 * It returns their full local paths in the dictionary's enumeration order. Suspend and Resume
 * share the volatile resumed field. After each chunk the callback reads that field and, when it is
 * set, awaits its task before reporting progress. A suspended batch therefore halts between chunks
 * until Resume completes the task or the token cancels the wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public sealed class DownloadFileBatch : IDownloadFileBatch
    {
        private readonly BuiltinDownloadEngine engine;
        private readonly string directory;
        private readonly IDictionary<Uri, string> payload;
        /// <summary>Set while the batch is suspended, completed by <see cref="Resume"/>.</summary>
        private volatile TaskCompletionSource<bool> resumed;

        public DownloadFileBatch(BuiltinDownloadEngine engine, string directory, IDictionary<Uri, string> payload)
        {
            this.engine = engine;
            this.directory = directory;
            this.payload = payload;
        }

        public async Task<string[]> Run(IProgress<DownloadProgressInfo> progress, CancellationToken token)
        {
            var files = new List<string>();
            foreach (var pair in payload)
            {
                var file = Path.GetFullPath(Path.Combine(directory, pair.Value));
                // Refuses values such as "../tool.exe" that resolve outside the folder. The
                // appended separator keeps a sibling like "/s/2.0x" from passing as inside
                // "/s/2.0".
                if (!file.StartsWith(Path.GetFullPath(directory) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                    throw new IOException($"'{pair.Value}' lies outside the release folder.");
                await engine.DownloadAsync(pair.Key, file, async info =>
                {
                    var gate = resumed;
                    if (gate != null) await gate.Task.WaitAsync(token).ConfigureAwait(false);
                    progress.Report(info);
                }, token).ConfigureAwait(false);
                files.Add(file);
            }
            return files.ToArray();
        }

        public void Suspend()
        {
            // The gate is installed only when none is set, so a repeated Suspend keeps the
            // existing gate.
            Interlocked.CompareExchange(ref resumed, new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously), null);
        }

        public void Resume()
        {
            // The field is cleared before the gate completes, so a later Suspend creates a fresh
            // gate.
            Interlocked.Exchange(ref resumed, null)?.TrySetResult(true);
        }
    }
}
