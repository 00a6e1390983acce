using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Deployment.Update
{
    public sealed class UpdateInfo
    {
        /// <summary>
        /// Only Create builds one, so Releases is always filtered, deduplicated and ordered. With
        /// current 5.0, the releases 5.0, 5.2a, 5.1 and 5.2b give 5.2a, then 5.1.
        /// </summary>
        private UpdateInfo(IReadOnlyList<ReleaseInfo> releases)
        {
            Releases = releases;
        }

        /// <summary>The releases newer than the current version, one a version, newest first.</summary>
        public IReadOnlyList<ReleaseInfo> Releases { get; }
        /// <summary>The newest release, or null when nothing is newer.</summary>
        public ReleaseInfo LatestRelease => Releases.FirstOrDefault();

        /// <summary>Where two releases have one version, the one given first stands.</summary>
        public static UpdateInfo Create(Version currentVersion, IEnumerable<ReleaseInfo> releases) =>
            new UpdateInfo(releases
                .Where(release => release.Version > currentVersion)
                .GroupBy(release => release.Version)
                .Select(group => group.First())
                .OrderByDescending(release => release.Version)
                .ToArray());
    }
}
