// The stand-in phone: starts the app (Application class and launcher activity), prints its screen and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace ValneRio.Device
{
    public static class Program
    {
        const string AppAssemblyName = "ValneRioAndroidNative";

        public static int Main(string[] args)
        {
            // The app's own storage: its home, with Documents, where SpecialFolder.Personal/MyDocuments land.
            var data = Environment.GetEnvironmentVariable("VALNERIO_DATA");
            if (string.IsNullOrEmpty(data))
            {
                data = Path.Combine(Path.GetTempPath(), "valnerio-" + Environment.ProcessId);
            }
            data = Path.GetFullPath(data);
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            Environment.SetEnvironmentVariable("HOME", data);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(data, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(data, ".local", "share"));
            Directory.SetCurrentDirectory(data);

            // The screen goes to standard output; what the app itself prints (its log) goes to standard error, as logcat would.
            var output = new StreamWriter(Console.OpenStandardOutput()) { NewLine = "\n", AutoFlush = true };
            Console.SetOut(Console.Error);
            Host.UiThread.Crashed += e =>
            {
                output.WriteLine("crash " + e.GetType().Name + ": " + e.Message.Replace("\n", " "));
                output.Flush();
                Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
                Environment.Exit(1);
            };

            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                output.WriteLine("crash " + e.ExceptionObject.GetType().Name + ": " + (e.ExceptionObject as Exception)?.Message.Replace("\n", " "));
            };

            CreateCloudContainer();
            Host.Phone.Start(Assembly.Load(AppAssemblyName));
            output.Write(Host.ScreenHost.Dump());
            output.Flush();

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                output.WriteLine("> " + line);
                if (!Run(line, output))
                {
                    break;
                }
                output.Flush();
            }
            output.Flush();
            Environment.Exit(0);
            return 0;
        }

        /// <summary>
        /// Server-side setup, as the real cloud service has it: the blob container "storage" that the app's
        /// blob paths need, made in the store VALNERIO_BLOB names (Azurite starts empty). No setting or no
        /// answering server: nothing is done.
        /// </summary>
        static void CreateCloudContainer()
        {
            var connectionString = Environment.GetEnvironmentVariable("VALNERIO_BLOB");
            if (string.IsNullOrEmpty(connectionString))
            {
                return;
            }
            try
            {
                var options = new Azure.Storage.Blobs.BlobClientOptions();
                options.Retry.MaxRetries = 0;
                options.Retry.NetworkTimeout = TimeSpan.FromSeconds(5);
                new Azure.Storage.Blobs.BlobContainerClient(connectionString, "storage", options).CreateIfNotExists();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Phone: no cloud container: " + e.Message);
            }
        }

        /// <summary>Runs one command; false for quit.</summary>
        static bool Run(string line, TextWriter output)
        {
            string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string message = null;
            try
            {
                switch (parts[0])
                {
                    case "quit":
                        return false;
                    case "screen":
                        output.Write(Host.ScreenHost.Dump());
                        break;
                    case "wait":
                        double seconds = parts.Length > 1 ? double.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        break;
                    case "back":
                        Host.UiThread.Invoke(Host.ActivityHost.Back);
                        break;
                    case "home":
                        Host.Phone.Home();
                        break;
                    case "open":
                        Host.Phone.Open();
                        break;
                    case "tap" when parts.Length >= 2:
                        message = Host.ScreenHost.Tap(parts[1], parts.Length > 2 ? int.Parse(parts[2], CultureInfo.InvariantCulture) : null);
                        break;
                    case "pull" when parts.Length >= 2:
                        message = Host.ScreenHost.Pull(parts[1]);
                        break;
                    case "enter" when parts.Length >= 2:
                        message = Host.ScreenHost.Enter(parts[1]);
                        break;
                    case "type" when parts.Length >= 2:
                        message = Host.ScreenHost.Type(parts[1], parts.Length > 2 ? parts[2] : "");
                        break;
                    default:
                        message = "unknown command: " + line + " (tap ID [N], pull ID, type ID TEXT|yyyy-MM-dd|HH:mm, enter ID, back, home, open, wait SECONDS, screen, quit)";
                        break;
                }
            }
            catch (Exception e) when (e is Host.CommandException || e is FormatException)
            {
                message = e.Message;
            }
            catch (Exception e)
            {
                // An exception out of the app's own handlers ends the app, as on Android.
                Host.UiThread.ReportCrash(e);
            }
            Host.UiThread.WaitIdle();
            if (message != null)
            {
                output.WriteLine("error " + message);
            }
            return true;
        }
    }
}
