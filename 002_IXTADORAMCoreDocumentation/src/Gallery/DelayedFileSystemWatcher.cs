using System;
using System.Collections.Generic;
using System.IO;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
    /// <summary>
    /// A FileSystemWatcher whose events are held back for at least one timer interval and then
    /// raised in their order on a timer thread. A Changed event that follows a Created event for
    /// the same file is dropped, so a new file that is still being written is reported once.
    /// </summary>
    internal class DelayedFileSystemWatcher : IDisposable
    {
        private const double Interval = 500;

        private readonly FileSystemWatcher watcher = new FileSystemWatcher();
        private readonly System.Timers.Timer timer = new System.Timers.Timer(Interval) { AutoReset = false };
        private readonly List<DelayedEvent> events = new List<DelayedEvent>();
        private readonly object raiseLock = new object();
        private bool disposed;

        public event FileSystemEventHandler Created;
        public event FileSystemEventHandler Deleted;
        public event FileSystemEventHandler Changed;
        public event RenamedEventHandler Renamed;
        public event ErrorEventHandler Error;

        public DelayedFileSystemWatcher() {
            watcher.Created += new FileSystemEventHandler(OnWatcherEvent);
            watcher.Deleted += new FileSystemEventHandler(OnWatcherEvent);
            watcher.Changed += new FileSystemEventHandler(OnWatcherEvent);
            watcher.Renamed += new RenamedEventHandler(OnWatcherEvent);
            watcher.Error += new ErrorEventHandler(OnWatcherError);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);
        }

        public string Path {
            get { return watcher.Path; }
            set { watcher.Path = value; }
        }

        public bool IncludeSubdirectories {
            get { return watcher.IncludeSubdirectories; }
            set { watcher.IncludeSubdirectories = value; }
        }

        public NotifyFilters NotifyFilter {
            get { return watcher.NotifyFilter; }
            set { watcher.NotifyFilter = value; }
        }

        /// <summary>
        /// Switching off also drops the events still waiting, so changes the caller makes while
        /// the watcher is off are never reported.
        /// </summary>
        public bool EnableRaisingEvents {
            get { return watcher.EnableRaisingEvents; }
            set {
                if (!value) {
                    lock (events) { events.Clear(); }
                }
                watcher.EnableRaisingEvents = value;
            }
        }

        public void Dispose() {
            lock (events) {
                disposed = true;
                events.Clear();
            }
            timer.Dispose();
            watcher.Dispose();
        }

        private void OnWatcherEvent(object sender, FileSystemEventArgs e) {
            lock (events) {
                if (disposed) return;
                events.Add(new DelayedEvent(e));
                if (!timer.Enabled) timer.Start();
            }
        }

        private void OnWatcherError(object sender, ErrorEventArgs e) {
            if (Error != null) Error(this, e);
        }

        /// <summary>
        /// Events that were already waiting at the previous tick are raised; newer ones are marked
        /// and wait one more interval, so each event waits between one and two intervals.
        /// </summary>
        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) {
            lock (raiseLock) {
                List<FileSystemEventArgs> due = new List<FileSystemEventArgs>();
                lock (events) {
                    for (int i = events.Count - 1; i > 0; i--) {
                        for (int j = 0; j < i; j++) {
                            if (events[j].IsDuplicate(events[i])) {
                                events.RemoveAt(i);
                                break;
                            }
                        }
                    }
                    // The waiting events always come first, as the list is kept in arrival order.
                    while (events.Count > 0 && events[0].Delayed) {
                        due.Add(events[0].Args);
                        events.RemoveAt(0);
                    }
                    foreach (DelayedEvent delayedEvent in events) delayedEvent.Delayed = true;
                    if (events.Count > 0 && !disposed) timer.Start();
                }
                foreach (FileSystemEventArgs args in due) {
                    if (disposed || !watcher.EnableRaisingEvents) return;
                    Raise(args);
                }
            }
        }

        /// <summary>
        /// A failing handler is logged and does not stop the events after it.
        /// </summary>
        private void Raise(FileSystemEventArgs args) {
            try {
                switch (args.ChangeType) {
                    case WatcherChangeTypes.Created:
                        if (Created != null) Created(this, args);
                        break;
                    case WatcherChangeTypes.Deleted:
                        if (Deleted != null) Deleted(this, args);
                        break;
                    case WatcherChangeTypes.Changed:
                        if (Changed != null) Changed(this, args);
                        break;
                    case WatcherChangeTypes.Renamed:
                        if (Renamed != null) Renamed(this, (RenamedEventArgs)args);
                        break;
                }
            } catch (Exception ex) {
                DocumentationPlugin.Log(ex);
            }
        }
    }
}
