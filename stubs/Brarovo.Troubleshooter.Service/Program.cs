// Stand-in for the product's autoupdate Windows service, Brarovo.Troubleshooter.Service. It serves the local pipe
// that UpdateServiceCaller talks to, one request at a time: it runs the file it is handed with its arguments,
// waits for it to exit, and answers one line, ExecutionResult|ExitCode|error message.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;

namespace Brarovo.Troubleshooter.Service
{
    public static class Program
    {
        private const string PipeName = "Brarovo.Troubleshooter.Service";

        public static void Main()
        {
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(PipeName))
                {
                    pipe.WaitForConnection();
                    var reader = new StreamReader(pipe);
                    var answer = Run(reader.ReadLine(), reader.ReadLine());
                    new StreamWriter(pipe) { AutoFlush = true }.WriteLine(answer);
                }
            }
        }

        private static string Run(string fileName, string arguments)
        {
            try
            {
                using (var process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(fileName) }))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0 ? "Success|0|" : $"NonZeroExitCode|{process.ExitCode}|";
                }
            }
            catch (Exception e)
            {
                return "UnknownError|0|" + e.Message;
            }
        }
    }
}
