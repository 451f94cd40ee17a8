using System;
using System.IO;

namespace Util
{
    /// <summary>
    /// Appends messages to a daily file under Log next to the exe.
    /// </summary>
    public class Log
    {
        static readonly object locker = new object();

        public static void log(string message, bool bTime)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            lock (locker)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    (bTime ? DateTime.Now.ToString("HH:mm:ss ") : string.Empty) + message + Environment.NewLine);
            }
        }
    }
}
