/*
 * Wraps a file system watcher event together with a settable Delayed flag. It can tell whether
 * another wrapped event is the Changed event that follows this one's Created event for the same
 * file.
 */
using System.IO;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
    internal class DelayedEvent
    {
        private readonly FileSystemEventArgs _args;
        private bool _delayed;

        public DelayedEvent(FileSystemEventArgs args) {
            this._args = args;
        }

        public FileSystemEventArgs Args {
            get { return _args; }
        }

        public bool Delayed {
            get { return _delayed; }
            set { _delayed = value; }
        }

        /// <summary>
        /// Not symmetric: true only when this event is Created and obj is Changed with the same
        /// FullPath and Name. Swapping the two, a null argument or an object of another type all
        /// give false.
        /// </summary>
        public virtual bool IsDuplicate(object obj) {
            DelayedEvent retValue = obj as DelayedEvent;
            if (retValue == null) { return false; }
            return (_args != null && retValue._args != null &&
                _args.ChangeType == WatcherChangeTypes.Created &&
                retValue._args.ChangeType == WatcherChangeTypes.Changed &&
                _args.FullPath == retValue._args.FullPath &&
                _args.Name == retValue._args.Name);
        }
    }
}
