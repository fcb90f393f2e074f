using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// Runs the program as a person starts it, MainClass on the stand-in macOS host, with the
    /// commands on its standard input and a home folder of the test's own.
    /// </summary>
    public static class ProgramRunner
    {
        public static (string Output, int ExitCode) Run(string home, string input)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "OMN3.dll")}\"")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.Environment["HOME"] = home;
            using var process = Process.Start(start);
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(120000), "the program did not end");
            return (output.Result + errors.Result, process.ExitCode);
        }
    }
}
