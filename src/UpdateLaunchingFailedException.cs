/*
 * Reports an installer run that failed, such as one that ended with a non-zero exit code.
 */
using System;

namespace Brarovo.Deployment.Update
{
    public sealed class UpdateLaunchingFailedException : Exception
    {
        public UpdateLaunchingFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
