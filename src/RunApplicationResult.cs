using System;

namespace Brarovo.Deployment.Update
{
    public sealed class RunApplicationResult
    {
        public enum ExecuteApplicationResult
        {
            Success,
            UnknownError
        }

        public ExecuteApplicationResult ExecutionResult { get; set; }
        public int ExitCode { get; set; }
        public Exception Error { get; set; }
    }
}
