// Stand-in for Android.Util.Log: the system log, kept in memory and appended to logcat.txt in the data folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Util
{
    public static class Log
    {
        private static readonly object Lock = new();

        /// <summary>Every line logged since start, as "L/tag: message".</summary>
        public static List<string> Lines { get; } = new();

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            var line = $"{level}/{tag}: {msg}";
            lock (Lock)
            {
                Lines.Add(line);
                File.AppendAllText(Path.Combine(StandIn.Host.DataDirectory, "logcat.txt"), $"{DateTime.Now:O} {line}\n");
            }
            return line.Length;
        }
    }
}
