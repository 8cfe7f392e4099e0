// Stand-in for the workbench host: IXTADOR.AM.GUI.Viewers (selections, content and label providers,
// sorters, filters, edit providers, viewer events and the clipboard change notifier).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Viewers
{
    public interface ISelection
    {
        bool IsEmpty { get; }
    }

    public interface IStructuredSelection : ISelection
    {
        object FirstElement { get; }
        object[] ToArray();
    }

    public class StructuredSelection : IStructuredSelection
    {
        public static readonly StructuredSelection Empty = new StructuredSelection(new object[0]);

        private readonly object[] elements;

        public StructuredSelection(object element) { elements = element == null ? new object[0] : new[] { element }; }
        public StructuredSelection(object[] elements) { this.elements = elements == null ? new object[0] : (object[])elements.Clone(); }

        public bool IsEmpty { get { return elements.Length == 0; } }
        public object FirstElement { get { return elements.Length == 0 ? null : elements[0]; } }
        public object[] ToArray() { return (object[])elements.Clone(); }
    }

    /// <summary>Anything whose selection the workbench can follow (viewers, parts' sites).</summary>
    public interface ISelectionProvider
    {
        ISelection Selection { get; set; }
        event SelectionChangedEventHandler SelectionChanged;
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(ISelection selection) { Selection = selection; }
        public ISelection Selection { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs args);

    public class OpenEventArgs : EventArgs
    {
        public OpenEventArgs(ISelection selection) { Selection = selection; }
        public ISelection Selection { get; private set; }
    }

    public delegate void OpenEventHandler(object source, OpenEventArgs args);

    public delegate void EmptyEventHandler();

    public interface IContentProvider
    {
        void InputChanged(Viewer viewer, object oldInput, object newInput);
    }

    public interface IStructuredContentProvider : IContentProvider
    {
        object[] GetElements(object inputElement);
    }

    public interface ITreeContentProvider : IStructuredContentProvider
    {
        object[] GetChildren(object element);
        object GetParent(object element);
        bool HasChildren(object element);
    }

    public interface IBaseLabelProvider
    {
        string GetText(object element);
    }

    /// <summary>A label provider whose images are indexes into its own image list.</summary>
    public class BaseImageListLabelProvider : IBaseLabelProvider
    {
        public BaseImageListLabelProvider()
        {
            ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        }

        public ImageList ImageList { get; private set; }

        public virtual string GetText(object element) { return element == null ? string.Empty : element.ToString(); }

        protected virtual int GetImageIndex(object element) { return -1; }

        internal int ImageIndexOf(object element) { return GetImageIndex(element); }
    }

    public class ViewerSorter
    {
        /// <summary>Default order: by the viewer's label text, ignoring case.</summary>
        public virtual int Compare(Viewer viewer, object element1, object element2)
        {
            var sv = viewer as StructuredViewer;
            string a = sv != null ? sv.GetLabel(element1) : Convert.ToString(element1);
            string b = sv != null ? sv.GetLabel(element2) : Convert.ToString(element2);
            return string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    public abstract class ViewerFilter
    {
        public abstract bool Select(Viewer viewer, object parent, object element);
    }

    public class TextEventArgs : EventArgs
    {
        public TextEventArgs(string text) { Text = text; }
        public string Text { get; private set; }
    }

    public class TextCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        public TextCancelEventArgs(string text) { Text = text; }
        public string Text { get; set; }
    }

    /// <summary>In-place label editing: begin (may seed the text or cancel), validate (may cancel), apply.</summary>
    public interface ITextEditProvider
    {
        void OnBeginEdit(object source, TextCancelEventArgs tce);
        void OnValidating(object source, TextCancelEventArgs tce);
        void OnValidated(object source, TextEventArgs te);
    }

    /// <summary>Raises ClipboardChanged when the formats on the clipboard change; it polls the
    /// clipboard once a second on the UI thread while anyone listens.</summary>
    public static class ClipboardViewer
    {
        private static EmptyEventHandler handlers;
        private static Timer timer;
        private static string lastFormats;

        public static event EmptyEventHandler ClipboardChanged
        {
            add
            {
                handlers += value;
                if (timer == null)
                {
                    lastFormats = CurrentFormats();
                    timer = new Timer { Interval = 1000 };
                    timer.Tick += delegate { Poll(); };
                    timer.Start();
                }
            }
            remove { handlers -= value; }
        }

        private static void Poll()
        {
            string formats = CurrentFormats();
            if (formats == lastFormats)
                return;
            lastFormats = formats;
            if (handlers != null)
                handlers();
        }

        private static string CurrentFormats()
        {
            try
            {
                IDataObject data = Clipboard.GetDataObject();
                return data == null ? "" : string.Join("|", data.GetFormats());
            }
            catch (Exception) { return lastFormats; }
        }
    }

    public abstract class Viewer
    {
        public abstract Control Control { get; }
        public abstract void Refresh();
    }

    /// <summary>A viewer of elements given by a content provider for an input, labelled by a label
    /// provider, filtered and sorted.</summary>
    public abstract class StructuredViewer : Viewer, ISelectionProvider
    {
        private IContentProvider contentProvider;
        private object input;
        private readonly List<ViewerFilter> filters = new List<ViewerFilter>();

        public event SelectionChangedEventHandler SelectionChanged;
        public event OpenEventHandler Open;

        public IContentProvider ContentProvider
        {
            get { return contentProvider; }
            set
            {
                if (contentProvider != null && input != null)
                    contentProvider.InputChanged(this, input, null);
                contentProvider = value;
                if (contentProvider != null && input != null)
                    contentProvider.InputChanged(this, null, input);
                if (input != null)
                    Refresh();
            }
        }

        public virtual IBaseLabelProvider LabelProvider { get; set; }

        public object Input
        {
            get { return input; }
            set
            {
                object old = input;
                input = value;
                if (contentProvider != null)
                    contentProvider.InputChanged(this, old, value);
                Refresh();
            }
        }

        private ViewerSorter sorter;
        public ViewerSorter Sorter
        {
            get { return sorter; }
            set { sorter = value; if (input != null) Refresh(); }
        }

        public void AddFilter(ViewerFilter filter)
        {
            filters.Add(filter);
            if (input != null)
                Refresh();
        }

        public abstract IStructuredSelection Selection { get; set; }

        ISelection ISelectionProvider.Selection
        {
            get { return Selection; }
            set { Selection = value as IStructuredSelection ?? StructuredSelection.Empty; }
        }

        public abstract void Refresh(object element);
        public abstract void Update(object element);

        protected void FireSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new SelectionChangedEventArgs(Selection));
        }

        protected void FireOpen()
        {
            if (Open != null)
                Open(this, new OpenEventArgs(Selection));
        }

        internal string GetLabel(object element)
        {
            string text = LabelProvider != null ? LabelProvider.GetText(element) : null;
            return text ?? (element == null ? string.Empty : element.ToString());
        }

        protected int GetImageIndex(object element)
        {
            var provider = LabelProvider as BaseImageListLabelProvider;
            return provider == null ? -1 : provider.ImageIndexOf(element);
        }

        protected object[] GetRootElements()
        {
            var provider = contentProvider as IStructuredContentProvider;
            return provider == null || input == null ? new object[0] : Arrange(input, provider.GetElements(input));
        }

        protected object[] GetChildElements(object parent)
        {
            var provider = contentProvider as ITreeContentProvider;
            return provider == null ? new object[0] : Arrange(parent, provider.GetChildren(parent));
        }

        protected bool ElementHasChildren(object element)
        {
            var provider = contentProvider as ITreeContentProvider;
            return provider != null && provider.HasChildren(element);
        }

        protected object GetParentElement(object element)
        {
            var provider = contentProvider as ITreeContentProvider;
            return provider == null ? null : provider.GetParent(element);
        }

        private object[] Arrange(object parent, object[] elements)
        {
            IEnumerable<object> result = (elements ?? new object[0]).Where(e => filters.All(f => f.Select(this, parent, e)));
            if (sorter != null)
                result = result.OrderBy(e => e, Comparer<object>.Create((a, b) => sorter.Compare(this, a, b)));
            return result.ToArray();
        }

        protected virtual bool EqualElements(object element1, object element2)
        {
            return element1 == element2 || (element1 != null && element1.Equals(element2));
        }
    }
}
