/*
 * Appends timestamped lines to per-type log files in a logs folder beside the executable, filtered
 * by a global level. The short Log overload uses the process name and start time as the log type,
 * so each run writes its own file. The long overload writes under a lock for that type, then
 * passes the raw message to SystemDebugMethod when one is set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

namespace Screener
{
    public static class PiLogger
    {
        /// <summary>
        /// Ordered by verbosity. A message is written when SystemDebugLevel is at or above its
        /// level, so with the default Error, Fatal and Error are written and Warning through Trace
        /// are dropped.
        /// </summary>
        public enum DebugLevel
        {
            Off,
            Fatal,
            Error,
            Warning,
            Info,
            Debug,
            Trace
        }

        public delegate void DebugMethod(string s);

        public static DebugLevel SystemDebugLevel = DebugLevel.Error;
        public static DebugMethod SystemDebugMethod = null;

        /// <summary>
        /// One lock object per log type, so writers to different files do not wait on each other.
        /// </summary>
        private static Dictionary<string, object> _logLocks = new Dictionary<string, object>();


        public static void Log(DebugLevel logLevel, string s)
        {
            string sLogType;
            using (Process p = Process.GetCurrentProcess())
            {
                sLogType = p.ProcessName + " " + p.StartTime.ToString();
            }
            Log(logLevel, s, sLogType);
        }

        public static void Log(DebugLevel logLevel, string s, string logType)
        {

            // Null or empty messages are ignored.
            if (string.IsNullOrEmpty(s)) { return; }

            if (SystemDebugLevel >= logLevel)
            {
                string logString = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff") + "\t" + logLevel + "\t" + s;

                if (!_logLocks.ContainsKey(logType))
                {
                    _logLocks.Add(logType, new object());
                }

                lock (_logLocks[logType])
                {
                    string logPath = CreateLogFolder(Application.StartupPath + Path.DirectorySeparatorChar + "logs");
                    // Characters not allowed in file names, such as colons in the start time,
                    // become underscores.
                    logPath = logPath + Path.DirectorySeparatorChar + ReplaceInvalidFilenameChars(logType, '_') + ".log";
                    logPath = CreateLogFile(logPath);
                    // Opened in append mode and closed after each line, so the file is not held
                    // open between calls.
                    StreamWriter logFile = new StreamWriter(logPath, true);

                    logFile.WriteLine(logString);
                    logFile.Close();

                    if (SystemDebugMethod != null)
                    {
                        SystemDebugMethod(s);
                    }
                }
            }
        }

        private static string ReplaceInvalidFilenameChars(string logFileName, char replaceChar)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                logFileName = logFileName.Replace(c, replaceChar);
            }

            return logFileName;
        }

        private static string CreateLogFolder(string folderPath)
        {
            Directory.CreateDirectory(folderPath);

            return folderPath;
        }

        private static string CreateLogFile(string logFilePath)
        {
            if (!File.Exists(logFilePath))
            {
                File.Create(logFilePath).Close();
            }

            return logFilePath;
        }
    }
}
