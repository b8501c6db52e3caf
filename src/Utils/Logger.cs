/*
 * Static logger that can append to a log file under the user's local application data, echo to the
 * console, do both, or do neither. Both switches start off, so every call returns without output
 * until a caller enables one. The public entry points check the switches and format the text. The
 * private WriteLog does the writing under one lock, so concurrent callers don't interleave lines.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ActiveDirectoryPhotoEditor.Utils
{
    public class Logger
    {
        public static string AppDataPath;
        public static bool LoggerEnabled;
        public static bool ConsoleMode;
        private static readonly object Locker;

        public static string GetLocalAppDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyveRio\\ActiveDirectoryPhotoEditor");
        }

        static Logger()
        {
            LoggerEnabled = false;
            ConsoleMode = false;
            Locker = new object();
            AppDataPath = GetLocalAppDataFolder();
        }

        /// <summary>
        /// ex must not be null, since its members are read without a check.
        /// </summary>
        public static void WriteLog(string message, Exception ex)
        {
            if (!LoggerEnabled && !ConsoleMode)
            {
                return;
            }

            // Flattens the whole InnerException chain into one line. The outer message and stack
            // trace come first, then each inner exception in order of depth.
            if (ex.InnerException != null)
            {
                Exception ie = ex.InnerException;
                string msg = "Message = " + ex.Message + "; StackTrace = " + ex.StackTrace;
                while (ie != null)
                {
                    msg = msg + "; InnerException = " + ie.Message + "; StackTrace = " + ie.StackTrace;
                    ie = ie.InnerException;
                }
                WriteLog(message + ";" + msg);
            }
            else
            {
                WriteLog(message + "; Message = " + ex.Message + "; StackTrace = " + ex.StackTrace);
            }
        }

        public static void WriteInfoLog(string message)
        {
            if (!LoggerEnabled && !ConsoleMode)
            {
                return;
            }

            WriteLog("INFO: " + message);
        }

        public static void WriteDebugLog(string message)
        {
            if (!LoggerEnabled && !ConsoleMode)
            {
                return;
            }

            WriteLog("DEBUG: " + message);
        }

        private static void WriteLog(string message)
        {
            lock (Locker)
            {
                if (LoggerEnabled)
                {
                    CreateAppDataFolder();

                    // The file is opened in append mode and closed after each line, and its folder
                    // is created first if missing. Only the file copy gets a timestamp and trimmed
                    // text.
                    using (StreamWriter sw = new StreamWriter(Path.Combine(AppDataPath, "ActiveDirectoryPhotoEditor.log"), true))
                    {
                        sw.WriteLine(DateTime.Now + " - " + message.Trim());
                    }
                }

                if (ConsoleMode)
                {
                    Console.WriteLine(message);
                }
            }
        }

        private static void CreateAppDataFolder()
        {
            if (!Directory.Exists(AppDataPath))
            {
                Directory.CreateDirectory(AppDataPath);
            }
        }
    }
}
