// Test helper: runs the stand-in phone (stubs/Device, built beside the tests) as its own process and returns what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ValneRio.Tests.App
{
    public static class Phone
    {
        /// <summary>A new, empty data folder for the app.</summary>
        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "valnerio-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Starts the app on the phone, types the commands (one a line) and returns the phone's output once it has quit.</summary>
        public static string Run(string commands, string dataFolder = null, int timeoutSeconds = 120)
        {
            return Run(commands, dataFolder, null, timeoutSeconds);
        }

        /// <summary>As Run, with the phone's settings (environment variables such as VALNERIO_WATCH) given.</summary>
        public static string Run(string commands, string dataFolder, IDictionary<string, string> settings, int timeoutSeconds = 120)
        {
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory
            };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
            psi.Environment["VALNERIO_DATA"] = dataFolder ?? NewDataFolder();
            foreach (var setting in settings ?? new Dictionary<string, string>())
            {
                psi.Environment[setting.Key] = setting.Value;
            }
            using var process = Process.Start(psi);
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands.Replace("\r\n", "\n"));
            process.StandardInput.Close();
            if (!process.WaitForExit(timeoutSeconds * 1000))
            {
                process.Kill(true);
                throw new TimeoutException("the phone did not quit in " + timeoutSeconds + " s:\n" + output.Result + error.Result);
            }
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException("the phone ended with " + process.ExitCode + ":\n" + output.Result + error.Result);
            }
            return output.Result;
        }
    }
}
