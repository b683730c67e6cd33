/*
 * Mirrors Unity's log stream into Log.txt under the persistent data path. OnInitialize subscribes
 * to Application.logMessageReceived and opens the file for appending. Each received message is
 * written as one tagged, timestamped line and flushed at once.
 */
using System;
using System.IO;
using PriveTec.Core;
using UnityEngine;

namespace PriveTec.Logs
{
    public class FileSystemLog : Singleton<FileSystemLog>
    {
        StreamWriter streamWriter;

        public static string Path
        {
            get
            {
                return Application.persistentDataPath + "/Log.txt";
            }

        }

        protected override void OnInitialize()
        {
            Application.logMessageReceived += Application_LogMessageReceived;
            
            // FileMode.Append creates the file if it is missing and otherwise writes at the end,
            // so entries from earlier runs remain.
            streamWriter = new StreamWriter(new FileStream(Path, FileMode.Append, FileAccess.Write));
            
            base.OnInitialize();
        }

        void Application_LogMessageReceived(string message, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Error:
                    streamWriter.WriteLine(FormattedLogString("ERROR", message));
                    break;
                case LogType.Assert:
                    streamWriter.WriteLine(FormattedLogString("ASSERT", message));
                    break;
                case LogType.Warning:
                    streamWriter.WriteLine(FormattedLogString("WARNING", message));
                    break;
                case LogType.Exception:
                    streamWriter.WriteLine(FormattedLogString("EXCEPTION", message));
                    // Only exceptions get their stack trace written, after the message line.
                    streamWriter.WriteLine(stackTrace);
                    break;
                default:
                    streamWriter.WriteLine(FormattedLogString("INFO", message));
                    break;
            }

            // Flushing after each message keeps the file current even if the writer is never
            // closed.
            streamWriter.Flush();
        }

        static string FormattedLogString(string logType, string message)
        {
            // Produces lines such as '<time> [WARNING] - message', with the time in the current
            // culture's long time format.
            return string.Format("{0} [{1}] - {2}", DateTime.Now.ToLongTimeString(), logType, message);
        }
    }
}
