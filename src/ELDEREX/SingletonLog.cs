/*
 * Holds an in-memory, process-wide list of timestamped messages that any thread may add to, read
 * or clear. Every access locks the list itself, so no caller ever sees it half-changed.
 */
using System;
using System.Collections.Generic;

namespace ELDEREX
{
    /// <summary>
    /// The plug-in's log: messages written by the core library, read by the Log component.
    /// </summary>
    public sealed class SingletonLog
    {
        private static readonly Lazy<SingletonLog> instance = new Lazy<SingletonLog>(() => new SingletonLog());

        private readonly List<string> logs = new List<string>();

        private SingletonLog()
        {
        }

        public static SingletonLog Instance => instance.Value;

        public void AddLog(string text)
        {
            lock (logs)
            {
                // Stamped with local time, to the second, when the message is added rather than
                // when it is read.
                logs.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text);
            }
        }

        public string[] GetLogs()
        {
            lock (logs)
            {
                // Returns a copy, so later adds or clears leave the caller's array as it was.
                return logs.ToArray();
            }
        }

        public void Clear()
        {
            lock (logs)
            {
                logs.Clear();
            }
        }
    }
}
