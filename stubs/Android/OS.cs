// Plain stand-in for the Android API (Android.OS) that the head calls; not Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Saved state handed to OnCreate; the phone stand-in starts fresh and passes null.
    /// </summary>
    public sealed class Bundle
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// API level 29 (Android 10), which has runtime permissions.
            /// </summary>
            public static int SdkInt => 29;
        }
    }

    /// <summary>
    /// The phone's external storage: the folder $PHONE_STORAGE, by default phone-storage under the
    /// working folder, created on demand.
    /// </summary>
    public static class Environment
    {
        public const string MediaMounted = "mounted";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("PHONE_STORAGE");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "phone-storage" : path);
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public static string ExternalStorageState => MediaMounted;
    }

    /// <summary>
    /// The main thread's queue. Whoever plays the main thread (the phone stand-in, a test) runs the
    /// posted work with RunPending.
    /// </summary>
    public sealed class Looper
    {
        private readonly Queue<Action> _queue = new Queue<Action>();

        public static Looper MainLooper { get; } = new Looper();

        public void Post(Action action)
        {
            lock (_queue)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>
        /// Runs queued work, including work queued meanwhile, until the queue is empty; returns how
        /// many actions ran.
        /// </summary>
        public int RunPending()
        {
            int count = 0;
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                    {
                        return count;
                    }
                    action = _queue.Dequeue();
                }
                action();
                count++;
            }
        }

        /// <summary>
        /// Blocks until work is queued or the time is up; tells whether work is queued.
        /// </summary>
        public bool WaitForWork(int millisecondsTimeout)
        {
            lock (_queue)
            {
                if (_queue.Count == 0)
                {
                    Monitor.Wait(_queue, millisecondsTimeout);
                }
                return _queue.Count > 0;
            }
        }
    }
}
