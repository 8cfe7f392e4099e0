// Stand-in for the workbench host: IXTADOR.AM.GUI.Model (workbench adapters and the content and
// label providers that show any element through its registered IWorkbenchAdapter, plus the
// adapter of the workspace's own projects, folders and files).
using System;
using System.Collections.Generic;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Model
{
    public interface IWorkbenchAdapter : ITreeAdapter
    {
        ImageDescriptor GetImageDescriptor(object element);
    }

    /// <summary>A workbench adapter that answers the tree questions through a tree adapter, if given.</summary>
    public class WorkbenchAdapter : IWorkbenchAdapter
    {
        public static readonly object[] EmptyChildren = new object[0];
        private readonly ITreeAdapter treeAdapter;

        public WorkbenchAdapter() { }
        public WorkbenchAdapter(IDelayedTreeAdapter treeAdapter) { this.treeAdapter = treeAdapter; }

        public virtual bool HasChildren(object element) { return treeAdapter != null ? treeAdapter.HasChildren(element) : GetChildren(element).Length > 0; }
        public virtual object[] GetChildren(object element) { return treeAdapter != null ? treeAdapter.GetChildren(element) ?? EmptyChildren : EmptyChildren; }
        public virtual object GetParent(object element) { return treeAdapter != null ? treeAdapter.GetParent(element) : null; }
        public virtual string GetLabel(object element) { return treeAdapter != null ? treeAdapter.GetLabel(element) : element == null ? string.Empty : element.ToString(); }
        public virtual ImageDescriptor GetImageDescriptor(object element) { return ImageDescriptor.Empty; }

        /// <summary>The element's workbench adapter: its own answer if it is adaptable, else the platform's.</summary>
        internal static IWorkbenchAdapter Of(object element)
        {
            if (element == null)
                return null;
            var adaptable = element as IAdaptable;
            return (adaptable != null ? adaptable.GetAdapter(typeof(IWorkbenchAdapter)) as IWorkbenchAdapter : null)
                ?? Platform.AdapterManager.GetAdapter(element, typeof(IWorkbenchAdapter)) as IWorkbenchAdapter;
        }
    }

    /// <summary>Projects, folders and files of the workspace. A file's children are the elements of
    /// its structured-file manager, which opens the file when they are first asked for.</summary>
    public class WorkspaceWorkbenchAdapter : WorkbenchAdapter
    {
        private static bool registered;

        /// <summary>Registers the adapter (IWorkbenchAdapter and ITreeAdapter) for workspace nodes; called once by the host at start.</summary>
        public static void Register()
        {
            if (registered)
                return;
            registered = true;
            new AdapterFactory(new WorkspaceWorkbenchAdapter(), new[] { typeof(IWorkbenchAdapter), typeof(ITreeAdapter) },
                new[] { typeof(IWorkspaceNode), typeof(IWorkspace) }).Register();
        }

        public override bool HasChildren(object element)
        {
            if (element is IWorkspace) return ((IWorkspace)element).Projects.Length > 0;
            if (element is IFolder) return ((IFolder)element).Children.Length > 0;
            if (element is IFile) return StructuredFileTypeManager.Instance.GetManager((IFile)element) != null;
            return false;
        }

        public override object[] GetChildren(object element)
        {
            if (element is IWorkspace) return ((IWorkspace)element).Projects;
            if (element is IFolder) return ((IFolder)element).Children;
            var file = element as IFile;
            IStructuredFileManager manager = file == null ? null : StructuredFileTypeManager.Instance.GetManager(file);
            if (manager == null)
                return EmptyChildren;
            try
            {
                if (!manager.IsOpen(file))
                    manager.Open(file, new NullProgressMonitor());
                return manager.GetElements(file) ?? EmptyChildren;
            }
            catch (Exception e)
            {
                Platform.Log(new Status(StatusSeverities.Error, "IXTADOR.AM.GUI", 0, "Cannot open " + file.URI, e));
                return EmptyChildren;
            }
        }

        public override object GetParent(object element)
        {
            if (element is IProject) return ((IProject)element).Workspace;
            var node = element as IWorkspaceNode;
            return node == null ? null : node.Parent;
        }

        public override string GetLabel(object element)
        {
            if (element is IFile) return System.IO.Path.GetFileName(((IFile)element).URI);
            var node = element as IWorkspaceNode;
            return node != null ? node.Name : base.GetLabel(element);
        }

        public override ImageDescriptor GetImageDescriptor(object element)
        {
            if (element is IProject) return ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Box");
            if (element is IFolder) return ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Folder");
            if (element is IFile) return ImageDescriptor.FromXmlAttribute(null, "ireg:WorkbenchIcons/Page-white");
            return base.GetImageDescriptor(element);
        }
    }

    /// <summary>Children, parents and roots of any element through its workbench adapter.</summary>
    public class BaseWorkbenchContentProvider : ITreeContentProvider
    {
        public virtual object[] GetElements(object inputElement) { return GetChildren(inputElement); }

        public object[] GetChildren(object element)
        {
            IWorkbenchAdapter adapter = WorkbenchAdapter.Of(element);
            return adapter == null ? WorkbenchAdapter.EmptyChildren : adapter.GetChildren(element) ?? WorkbenchAdapter.EmptyChildren;
        }

        public object GetParent(object element)
        {
            IWorkbenchAdapter adapter = WorkbenchAdapter.Of(element);
            return adapter == null ? null : adapter.GetParent(element);
        }

        public bool HasChildren(object element)
        {
            IWorkbenchAdapter adapter = WorkbenchAdapter.Of(element);
            return adapter != null && adapter.HasChildren(element);
        }

        public virtual void InputChanged(Viewer viewer, object oldInput, object newInput) { }
    }

    /// <summary>Shows the given object (or each element of the given array) as the roots, whatever the input.</summary>
    public class SelectedWorkbenchContentProvider : BaseWorkbenchContentProvider
    {
        private readonly object selected;

        public SelectedWorkbenchContentProvider(object selected) { this.selected = selected; }

        public override object[] GetElements(object inputElement)
        {
            if (selected == null) return WorkbenchAdapter.EmptyChildren;
            return selected as object[] ?? new[] { selected };
        }
    }

    /// <summary>Labels and images (in its own image list) through each element's workbench adapter.</summary>
    public class WorkbenchImageListLabelProvider : BaseImageListLabelProvider
    {
        private readonly Dictionary<ImageDescriptor, int> indexes = new Dictionary<ImageDescriptor, int>();

        public override string GetText(object element)
        {
            IWorkbenchAdapter adapter = WorkbenchAdapter.Of(element);
            string label = adapter == null ? null : adapter.GetLabel(element);
            return label ?? base.GetText(element);
        }

        protected override int GetImageIndex(object element)
        {
            IWorkbenchAdapter adapter = WorkbenchAdapter.Of(element);
            ImageDescriptor descriptor = adapter == null ? null : adapter.GetImageDescriptor(element);
            if (descriptor == null || descriptor == ImageDescriptor.Empty)
                return -1;
            int index;
            if (!indexes.TryGetValue(descriptor, out index))
            {
                var image = descriptor.CreateImage(true);
                ImageList.Images.Add(image);
                indexes[descriptor] = index = ImageList.Images.Count - 1;
            }
            return index;
        }
    }

    /// <summary>An adaptable list of elements, shown through BaseWorkbenchContentProvider as its children.</summary>
    public class AdaptableList : IAdaptable
    {
        private static readonly IWorkbenchAdapter ListAdapter = new AdaptableListAdapter();
        private readonly object[] children;

        public AdaptableList(object[] children) { this.children = children ?? new object[0]; }

        public object GetAdapter(Type adapterType)
        {
            return adapterType.IsInstanceOfType(ListAdapter) ? ListAdapter : Platform.AdapterManager.GetAdapter(this, adapterType);
        }

        private class AdaptableListAdapter : WorkbenchAdapter
        {
            public override object[] GetChildren(object element) { return ((AdaptableList)element).children; }
        }
    }
}
