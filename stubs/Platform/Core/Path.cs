// Stand-in for the workbench host: IXTADOR.AM.Core.Runtime paths (IPath/Path), an immutable path of
// segments with an optional device such as "project:" or "gallery:" or a drive "C:".
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXTADOR.AM.Core.Runtime
{
    public interface IPath
    {
        string Device { get; }
        bool IsAbsolute { get; }
        bool IsEmpty { get; }
        bool HasTrailingSeparator { get; }
        int SegmentCount { get; }
        string LastSegment { get; }
        string FileExtension { get; }
        string GetSegment(int index);
        IPath Append(string tail);
        IPath Append(IPath tail);
        IPath RelativeTo(IPath basePath);
        bool IsPrefixOf(IPath other);
        IPath SetDevice(string device);
        IPath RemoveLastSegments(int count);
        IPath RemoveFirstSegments(int count);
        IPath RemoveFileExtension();
        IPath AddFileExtension(string extension);
        IPath AddTrailingSeparator();
        string ToOSString();
    }

    public class Path : IPath
    {
        public static readonly Path Empty = new Path("");

        private readonly string device;
        private readonly string[] segments;
        private readonly bool absolute;
        private readonly bool trailing;

        public Path(string path)
        {
            path = (path ?? "").Replace('\\', '/');
            int colon = path.IndexOf(':');
            if (colon > 0 && path.IndexOf('/') is int slash && (slash < 0 || colon < slash))
            {
                device = path.Substring(0, colon + 1);
                path = path.Substring(colon + 1);
            }
            absolute = path.StartsWith("/");
            trailing = path.Length > 1 && path.EndsWith("/");
            segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private Path(string device, bool absolute, IEnumerable<string> segments, bool trailing)
        {
            this.device = device;
            this.absolute = absolute;
            this.segments = segments.ToArray();
            this.trailing = trailing && this.segments.Length > 0;
        }

        public string Device { get { return device; } }
        public bool IsAbsolute { get { return absolute || (device != null && device.Length == 2); } }
        public bool IsEmpty { get { return segments.Length == 0 && device == null && !absolute; } }
        public bool HasTrailingSeparator { get { return trailing; } }
        public int SegmentCount { get { return segments.Length; } }
        public string LastSegment { get { return segments.Length == 0 ? null : segments[segments.Length - 1]; } }

        public string FileExtension
        {
            get
            {
                string last = LastSegment;
                int dot = last == null ? -1 : last.LastIndexOf('.');
                return dot < 0 ? null : last.Substring(dot + 1);
            }
        }

        public string GetSegment(int index) { return index < segments.Length ? segments[index] : null; }

        public IPath Append(string tail) { return Append(new Path(tail)); }

        public IPath Append(IPath tail)
        {
            var other = tail as Path ?? new Path(tail.ToString());
            return new Path(device, absolute, segments.Concat(other.segments), other.trailing);
        }

        public IPath RelativeTo(IPath basePath)
        {
            var b = basePath as Path ?? new Path(basePath.ToString());
            int common = 0;
            while (common < segments.Length && common < b.segments.Length
                && string.Equals(segments[common], b.segments[common], StringComparison.OrdinalIgnoreCase))
                common++;
            var result = Enumerable.Repeat("..", b.segments.Length - common).Concat(segments.Skip(common));
            return new Path(null, false, result, trailing);
        }

        public bool IsPrefixOf(IPath other)
        {
            var o = other as Path ?? new Path(other.ToString());
            if (!string.Equals(device, o.device, StringComparison.OrdinalIgnoreCase) || segments.Length > o.segments.Length)
                return false;
            for (int i = 0; i < segments.Length; i++)
                if (!string.Equals(segments[i], o.segments[i], StringComparison.OrdinalIgnoreCase))
                    return false;
            return true;
        }

        public IPath SetDevice(string newDevice) { return new Path(newDevice, absolute, segments, trailing); }

        public IPath RemoveLastSegments(int count)
        {
            return new Path(device, absolute, segments.Take(Math.Max(0, segments.Length - count)), false);
        }

        public IPath RemoveFirstSegments(int count)
        {
            return new Path(null, false, segments.Skip(count), trailing);
        }

        public IPath RemoveFileExtension()
        {
            string ext = FileExtension;
            if (ext == null)
                return this;
            string last = LastSegment;
            return RemoveLastSegments(1).Append(last.Substring(0, last.Length - ext.Length - 1));
        }

        public IPath AddFileExtension(string extension)
        {
            string last = LastSegment + "." + extension.TrimStart('.');
            return RemoveLastSegments(1).Append(last);
        }

        public IPath AddTrailingSeparator() { return new Path(device, absolute, segments, true); }

        private string Join(char separator)
        {
            string s = (device ?? "") + (absolute ? separator.ToString() : "") + string.Join(separator.ToString(), segments);
            return trailing ? s + separator : s;
        }

        public string ToOSString() { return Join(System.IO.Path.DirectorySeparatorChar); }

        public override string ToString() { return Join('/'); }

        public override bool Equals(object obj)
        {
            var o = obj as IPath;
            return o != null && string.Equals(ToString().TrimEnd('/'), o.ToString().TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode() { return ToString().TrimEnd('/').ToLowerInvariant().GetHashCode(); }
    }
}
