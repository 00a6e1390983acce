using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    /// <summary>
    /// Reads a release manifest (updates.ini): a section per release named by its version,
    /// under it a <c>key=value</c> line per file, as <see cref="ReleaseInfo.Content"/> takes them.
    /// Blank lines and lines that begin with <c>;</c> are skipped.
    /// </summary>
    public sealed class ServerManifestReleaseInfoProvider : IReleaseInfoProvider
    {
        private readonly Uri manifestUri;

        /// <param name="manifestUri">An absolute Uri (http or file), or one relative to the application's folder.</param>
        public ServerManifestReleaseInfoProvider(Uri manifestUri)
        {
            this.manifestUri = manifestUri;
        }

        public async Task<IEnumerable<ReleaseInfo>> GetReleaseInfo()
        {
            // A relative Uri resolves against the application's folder, so an updates.ini there is
            // read from disk.
            var uri = manifestUri.IsAbsoluteUri ? manifestUri : new Uri(new Uri(AppDomain.CurrentDomain.BaseDirectory), manifestUri);
            string manifest;
            // WebClient reads http and file URIs alike.
            using (var client = new WebClient())
            {
                manifest = await client.DownloadStringTaskAsync(uri).ConfigureAwait(false);
            }

            var releases = new List<ReleaseInfo>();
            // Trim afterwards removes the '\r' of "\r\n" line endings.
            foreach (var line in manifest.Split('\n'))
            {
                var entry = line.Trim();
                if (entry.Length == 0 || entry.StartsWith(";")) continue;
                if (entry.StartsWith("["))
                {
                    // A header starts a new release; a name that isn't a version makes Parse
                    // throw. Its validator accepts any non-empty file and ignores the key.
                    releases.Add(new ReleaseInfo
                    {
                        Version = System.Version.Parse(entry.Trim('[', ']')),
                        Content = new Dictionary<string, string>(),
                        EntryValidator = (key, filePath) => new FileInfo(filePath).Length > 0
                    });
                    continue;
                }
                var separator = entry.IndexOf('=');
                // Key and value are trimmed, so "a = b" gives a→b, and a repeated key keeps its
                // last value. A line before any header, or one without '=', throws.
                releases[releases.Count - 1].Content[entry.Substring(0, separator).Trim()] = entry.Substring(separator + 1).Trim();
            }
            return releases;
        }
    }
}
