using System;
using System.Net;

namespace Brarovo.Deployment.Update
{
    /// <summary>
    /// Says which version runs now and which server base a release's files are resolved against.
    /// </summary>
    public sealed class DeploymentUpdateContext
    {
        public DeploymentUpdateContext(Version currentVersion, Uri updateUri)
        {
            CurrentVersion = currentVersion;
            UpdateUri = updateUri;
        }

        public Version CurrentVersion { get; }
        public Uri UpdateUri { get; }
        public string ClientRestartContext { get; set; }
        /// <summary>The user that the installer runs as, when it is started directly; null for the current one.</summary>
        public NetworkCredential Credential { get; set; }

        /// <param name="key">A file's path relative to <see cref="UpdateUri"/>, as a key of <see cref="ReleaseInfo.Content"/>.</param>
        public Uri GetFileLocationUri(string key) => new Uri(UpdateUri, key);
    }
}
