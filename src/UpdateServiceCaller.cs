using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace Brarovo.Deployment.Update
{
    /// <summary>
    /// Asks the autoupdate service, over the local pipe named after it, to run a file: the request is two lines,
    /// the file and its arguments; the answer is one, ExecutionResult|ExitCode|error message.
    /// </summary>
    public static class UpdateServiceCaller
    {
        /// <summary>
        /// Has to match the pipe name the service listens on.
        /// </summary>
        private const string PipeName = "Brarovo.Troubleshooter.Service";
        private const int ConnectTimeoutMilliseconds = 5000;

        /// <returns>false, and no result, when the service can't be reached.</returns>
        public static async Task<(bool success, RunApplicationResult result)> TryInvokeAsync(string fileName, string arguments)
        {
            using (var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                try
                {
                    // Only a timeout counts as an unreachable service; any other connect error
                    // propagates.
                    await pipe.ConnectAsync(ConnectTimeoutMilliseconds).ConfigureAwait(false);
                }
                catch (TimeoutException)
                {
                    return (false, null);
                }
                // AutoFlush sends the request at once. The writer is not disposed, which would
                // close the pipe before the answer.
                await new StreamWriter(pipe) { AutoFlush = true }.WriteAsync(fileName + "\n" + arguments + "\n").ConfigureAwait(false);
                // At most three parts, so a '|' in the error message stays in it. An unknown
                // result name makes Enum.Parse throw.
                var answer = (await new StreamReader(pipe).ReadLineAsync().ConfigureAwait(false)).Split('|', 3);
                return (true, new RunApplicationResult
                {
                    ExecutionResult = Enum.Parse<RunApplicationResult.ExecuteApplicationResult>(answer[0]),
                    ExitCode = int.Parse(answer[1]),
                    Error = answer[2].Length > 0 ? new Exception(answer[2]) : null
                });
            }
        }
    }
}
