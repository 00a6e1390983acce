/*
 * Signals release files that fail their check after download, such as an empty file.
 */
using System;

namespace Brarovo.Deployment.Update
{
    public sealed class UpdateBinariesCorruptedException : Exception
    {
        public UpdateBinariesCorruptedException(string message) : base(message)
        {
        }
    }
}
