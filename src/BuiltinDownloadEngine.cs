/*
 * Streams one resource into a local file in 81920-byte reads. It first creates the target's folder
 * and, off Windows, marks a .exe file executable. After each chunk is written, it awaits the
 * caller's callback with the running byte count and the response's length. Because the next read
 * waits for that task, a caller can hold the transfer between chunks, or end it through the token.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    public sealed class BuiltinDownloadEngine
    {
        private const int ChunkSize = 81920;

        /// <summary>Downloads <paramref name="source"/> into <paramref name="fileName"/> in chunks, awaiting <paramref name="chunkReceived"/> after each.</summary>
        public async Task DownloadAsync(Uri source, string fileName, Func<DownloadProgressInfo, Task> chunkReceived, CancellationToken token)
        {
            using (var response = await WebRequest.Create(source).GetResponseAsync().ConfigureAwait(false))
            using (var stream = response.GetResponseStream())
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                // File.Create truncates an existing file, so a second download overwrites it
                // rather than appending.
                using (var file = File.Create(fileName))
                {
                    // Windows runs any file named *.exe; elsewhere it needs its run bit
                    if (!OperatingSystem.IsWindows() && ".exe".Equals(Path.GetExtension(fileName), StringComparison.InvariantCultureIgnoreCase))
                        File.SetUnixFileMode(fileName, File.GetUnixFileMode(fileName) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
                    var buffer = new byte[ChunkSize];
                    long received = 0;
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                    {
                        await file.WriteAsync(buffer, 0, read, token).ConfigureAwait(false);
                        received += read;
                        // ContentLength is -1 when the server sends no length. For example, an
                        // 8-byte file read in one chunk gives a single report of 8 of 8.
                        await chunkReceived(new DownloadProgressInfo(fileName, received, response.ContentLength)).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
