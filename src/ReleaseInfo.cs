using System;
using System.Collections.Generic;

namespace Brarovo.Deployment.Update
{
    public sealed class ReleaseInfo
    {
        /// <summary>
        /// An unset part counts as -1, so Version(2, 0) sorts below 2.0.0.0.
        /// </summary>
        public Version Version { get; set; }
        /// <summary>Key: the file's path relative to the update server's UpdateUri; value: its path relative to the release's storage folder.</summary>
        public IDictionary<string, string> Content { get; set; }
        /// <summary>Takes a <see cref="Content"/> key and the downloaded file's path, and says whether the file is sound.</summary>
        public Func<string, string, bool> EntryValidator { get; set; }
    }
}
