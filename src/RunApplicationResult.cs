using System;

namespace Brarovo.Deployment.Update
{
    public sealed class RunApplicationResult
    {
        public enum ExecuteApplicationResult
        {
            Success,
            UnknownError,
            /// <summary>The application ran, and ended with a non-zero <see cref="ExitCode"/>.</summary>
            NonZeroExitCode
        }

        public ExecuteApplicationResult ExecutionResult { get; set; }
        public int ExitCode { get; set; }
        /// <summary>
        /// Built from the message text alone, so it holds no original exception type or stack
        /// trace.
        /// </summary>
        public Exception Error { get; set; }
    }
}
