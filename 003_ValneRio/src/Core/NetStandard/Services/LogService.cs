/*
 * Shared logger that appends timestamped lines to Log.txt in the documents folder and passes each
 * message to an optional NativeLogger callback. Exceptions are written the same way and, once
 * Initialize has supplied a factory, are also sent through its TrackError. GetFullLog and ClearLog
 * read and delete that same file, and file errors are caught and ignored.
 */
using System;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Interfaces;
using System.IO;

namespace ValneRio.Core.NetStandard.Services
{
    public class LogService
    {
        /// <summary>
        /// Invoked before the file write and outside the try, so it receives the message even when
        /// the file cannot be opened.
        /// </summary>
        public Action<string> NativeLogger;

        private LogService()
        {

        }

        public static LogService Instance
        {
            get
            {
                return NestedSingleton.singleton;
            }
        }

        private IAppCenterFactory _Factory;

        public IAppCenterFactory AppCenter
        {
            get { return _Factory; }
        }

        public void Initialize(IAppCenterFactory factory)
        {
            _Factory = factory;
        }

        public void LogWrite(string logMessage)
        {
            NativeLogger?.Invoke(logMessage);
            // GetFullLog and ClearLog build this same path, so renaming the file means changing
            // all three.
            var filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Log.txt");
            try
            {
                // AppendText creates the file if it is missing; disposing the writer flushes the
                // line before returning.
                using (StreamWriter w = File.AppendText(filePath))
                {
                    Log(logMessage, w);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes the exception to the log and reports it to App Center when that is set up.
        /// </summary>
        public void LogException(Exception exception)
        {
            LogWrite(exception.ToString());
            AppCenter?.TrackError(exception);
        }

        public void Log(string logMessage, TextWriter txtWriter)
        {
            try
            {
                // Uses local time as day.month.year and 24-hour time, followed by a colon and the
                // message.
                txtWriter.WriteLine("{0}: {1}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"), logMessage);
            }
            catch (Exception) { }
        }

        public string GetFullLog()
        {
            var filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Log.txt");

            try
            {
                return File.ReadAllText(filePath);
            }
            catch (Exception) { }

            return string.Empty;
        }

        public void ClearLog()
        {
            var filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Log.txt");

            try
            {
                // Deleting a file that does not exist does not throw; the next LogWrite then
                // starts a new file.
                File.Delete(filePath);
            }
            catch (Exception) { }
        }

        class NestedSingleton
        {
            static NestedSingleton()
            {
            }
            internal static readonly LogService singleton = new LogService();
        }
    }
}
