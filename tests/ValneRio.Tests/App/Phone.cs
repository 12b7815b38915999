// Test helper: runs the stand-in phone (stubs/Device, built beside the tests) as its own process and returns what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ValneRio.Tests.App
{
    public static class Phone
    {
        /// <summary>A new user's onboarding from the start to the dashboard, as OnboardingTests goes through it (the first watch in range paired, workout GPS on).</summary>
        public const string Onboarding =
            "wait 2\ntap connectnewdevice2_button\nwait 3\ntap viewpager 0\nwait 2\ntap StartButton\nwait 10\ntap YesButton\nwait 1\n" +
            "tap woman_button\ntap next_button\nwait 1\ntype weightEditText 150\ntap nextButton\nwait 1\n" +
            "tap pickerStackLayout 8\nwait 1\ntap nextButton\nwait 1\ntap viewpager 2\nwait 1\ntap nextButton\nwait 1\n" +
            "tap activity_new_device_heart_rate_record_time_selection_button_30_minutes\ntap activity_heart_rate_record_selection_next_button\nwait 4\n" +
            "tap _150MinutesModerateButton\ntap nextButton\nwait 1\ntap _5MinutesButton\ntap nextButton\nwait 4\n" +
            "tap yesButton\nwait 1\ntap button1\nwait 1\ntap nextButton\nwait 1\n" +
            "type surnameEditText Lovelace\ntype firstNameEditText Ada\ntype emailEditText ada@example.com\ntype watchSerialNumberEditText SN-1234\ntype ageEditText 36\n" +
            "tap countryButton\nwait 1\ntype search_src_text swi\nwait 1\ntap countries_list 1\nwait 1\ntap nextButton\nwait 1\ntap nextButton\nwait 2\n";

        /// <summary>A new, empty data folder for the app.</summary>
        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "valnerio-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A new data folder holding a copy of another's files.</summary>
        public static string CopyOf(string dataFolder)
        {
            string copy = NewDataFolder();
            foreach (string file in Directory.GetFiles(dataFolder, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(copy, Path.GetRelativePath(dataFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return copy;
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
