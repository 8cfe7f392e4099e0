// Stand-in for the workbench host: IXTADOR.AM.Core.Resources (the workspace over a folder on disk,
// whose sub-folders are the projects; structured-file managers by file extension; workspace
// transactions).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.Core.Runtime.Properties;

namespace IXTADOR.AM.Core.Resources
{
    [Flags]
    public enum ResourceFlags { None = 0, File = 1, Folder = 2, Project = 4 }

    public static class ResourcesPlugin
    {
        private static Workspace.Workspace workspace;
        public static IWorkspace Workspace { get { return workspace ?? (workspace = new Workspace.Workspace(Directory.GetCurrentDirectory())); } }
        public static readonly StructuredFileTypeManager StructuredFileTypeManager = StructuredFile.StructuredFileTypeManager.Instance;

        /// <summary>The licensing kit is not here: the resources module is never licensed.</summary>
        public static bool IsLicensed { get { return false; } }

        public static void Open(string workspaceFolder) { workspace = new Workspace.Workspace(workspaceFolder); }
    }
}

namespace IXTADOR.AM.Core.Resources.Workspace
{
    public interface IWorkspaceNode
    {
        string Name { get; }
        string URI { get; }
        IWorkspace Workspace { get; }
        IWorkspaceNode Parent { get; }
        ResourceFlags Flags { get; }
    }

    public interface IProjectNode : IWorkspaceNode { IProject Project { get; } IPath ProjectPath { get; } }
    public interface IFolderNode : IProjectNode { IFolder ParentFolder { get; } }

    public interface IFile : IFolderNode, IPropertyPublisher
    {
        string FileExtension { get; }
        string GetPersistableProperty(string propertyName);
        void SetPersistableProperty(string propertyName, string value);
    }

    public interface IFolder : IFolderNode
    {
        IFile[] Files { get; }
        IFolder[] Folders { get; }
        IWorkspaceNode[] Children { get; }
    }

    public interface IProject : IWorkspaceNode
    {
        IFolder RootFolder { get; }
        IFile FindFile(IPath path);
        IFile FindFile(string projectRelativePath);
        IWorkspaceNode FindResource(IPath path, ResourceFlags flags);
        object EvaluateXPath(string xpath);
        string GetXPath(object target);
        object GetPersistentProperty(string name);
        void SetPersistentProperty(string name, object value);
    }

    public interface IWorkspace
    {
        string URI { get; }
        IProject[] Projects { get; }
        IProject FindProject(string name);
        event WorkspaceEventHandler ResourceChange;
    }

    public enum WorkspaceChangeFlags { Added, Removed, SessionPropertyChanged }

    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(WorkspaceChangeFlags flags, IWorkspaceNode resource) { Flags = flags; Resource = resource; }
        public WorkspaceChangeFlags Flags { get; private set; }
        public IWorkspaceNode Resource { get; private set; }
    }

    public delegate void WorkspaceEventHandler(IWorkspace sender, WorkspaceEventArgs args);

    public abstract class WorkspaceNode : PropertiesPlatformObject, IWorkspaceNode
    {
        protected WorkspaceNode(Workspace workspace, string uri) { workspaceImpl = workspace; URI = uri; }
        protected readonly Workspace workspaceImpl;
        public string URI { get; private set; }
        public virtual string Name { get { return System.IO.Path.GetFileName(URI); } }
        public IWorkspace Workspace { get { return workspaceImpl; } }
        public abstract ResourceFlags Flags { get; }
        public IWorkspaceNode Parent { get { return ParentFolder ?? (IWorkspaceNode)Project; } }

        public IProject Project { get { return workspaceImpl.ProjectOf(URI); } }
        public IFolder ParentFolder { get { return this is WorkspaceProject ? null : workspaceImpl.FolderOf(System.IO.Path.GetDirectoryName(URI)); } }
        public IPath ProjectPath { get { return new Runtime.Path(URI).RelativeTo(new Runtime.Path(Project.URI)); } }

        public override string ToString() { return Name; }
    }

    public class WorkspaceFile : WorkspaceNode, IFile
    {
        private readonly PersistablePropertiesHolderImpl persistable = new PersistablePropertiesHolderImpl();
        public WorkspaceFile(Workspace workspace, string uri) : base(workspace, uri) { }
        public override string Name { get { return System.IO.Path.GetFileNameWithoutExtension(URI); } }
        public string FileExtension { get { return System.IO.Path.GetExtension(URI); } }
        public override ResourceFlags Flags { get { return ResourceFlags.File; } }
        public string GetPersistableProperty(string propertyName) { return persistable.GetPersistableProperty(propertyName); }
        public void SetPersistableProperty(string propertyName, string value) { persistable.SetPersistableProperty(propertyName, value); }
    }

    public class WorkspaceFolder : WorkspaceNode, IFolder
    {
        public WorkspaceFolder(Workspace workspace, string uri) : base(workspace, uri) { }
        public override ResourceFlags Flags { get { return ResourceFlags.Folder; } }

        public IFile[] Files
        {
            get
            {
                return Directory.Exists(URI)
                    ? Directory.GetFiles(URI).Where(f => !System.IO.Path.GetFileName(f).StartsWith(".")).OrderBy(f => f).Select(f => workspaceImpl.FileOf(f)).ToArray()
                    : new IFile[0];
            }
        }

        public IFolder[] Folders
        {
            get
            {
                return Directory.Exists(URI)
                    ? Directory.GetDirectories(URI).Where(f => !System.IO.Path.GetFileName(f).StartsWith(".")).OrderBy(f => f).Select(f => workspaceImpl.FolderOf(f)).ToArray()
                    : new IFolder[0];
            }
        }

        public IWorkspaceNode[] Children { get { return Folders.Cast<IWorkspaceNode>().Concat(Files).ToArray(); } }
    }

    /// <summary>A project: a sub-folder of the workspace folder. Its persistent properties live in
    /// ".project.xml" inside it.</summary>
    public class WorkspaceProject : WorkspaceFolder, IProject
    {
        public WorkspaceProject(Workspace workspace, string uri) : base(workspace, uri)
        {
            PropertiesFile = System.IO.Path.Combine(uri, ".project.xml");
            LoadProperties();
        }

        public override ResourceFlags Flags { get { return ResourceFlags.Project; } }
        public IFolder RootFolder { get { return this; } }

        public IWorkspaceNode FindResource(IPath path, ResourceFlags flags)
        {
            string full = path.IsAbsolute && path.ToOSString().StartsWith(URI) ? path.ToOSString() : System.IO.Path.Combine(URI, path.ToOSString().TrimStart('/', '\\'));
            if ((flags & ResourceFlags.File) != 0 && System.IO.File.Exists(full))
                return workspaceImpl.FileOf(full);
            if ((flags & ResourceFlags.Folder) != 0 && Directory.Exists(full))
                return workspaceImpl.FolderOf(full);
            return null;
        }

        public IFile FindFile(IPath path) { return FindResource(path, ResourceFlags.File) as IFile; }
        public IFile FindFile(string projectRelativePath) { return FindFile(new Runtime.Path(projectRelativePath)); }

        /// <summary>XPaths of this stand-in: "/relative/file.ext" names a file; a structured-file
        /// manager's own XPath may follow it, e.g. "/risks.csoxrisks//[@Id='7']".</summary>
        public object EvaluateXPath(string xpath)
        {
            if (string.IsNullOrEmpty(xpath) || !xpath.StartsWith("/"))
                return null;
            int split = xpath.IndexOf("//", 1, StringComparison.Ordinal);
            string filePart = split < 0 ? xpath : xpath.Substring(0, split);
            IFile file = FindFile(new Runtime.Path(filePart));
            if (file == null || split < 0)
                return file;
            var manager = StructuredFileTypeManager.Instance.GetManager(file);
            return manager == null ? null : manager.GetObjectFromXPath(file, xpath.Substring(split));
        }

        public string GetXPath(object target)
        {
            if (target is IFile)
                return "/" + ((IFile)target).ProjectPath.ToString();
            foreach (IFile file in workspaceImpl.OpenFiles.Where(f => f.Project == this))
            {
                var manager = StructuredFileTypeManager.Instance.GetManager(file);
                string x = manager == null ? null : manager.GetXPathFromObject(file, target);
                if (x != null)
                    return "/" + file.ProjectPath.ToString() + x;
            }
            return null;
        }
    }

    public class Workspace : IWorkspace
    {
        private readonly Dictionary<string, WorkspaceNode> nodes = new Dictionary<string, WorkspaceNode>(StringComparer.Ordinal);

        public Workspace(string folder)
        {
            URI = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            Directory.CreateDirectory(URI);
        }

        public string URI { get; private set; }
        public event WorkspaceEventHandler ResourceChange;

        public IProject[] Projects
        {
            get { return Directory.GetDirectories(URI).Where(d => !System.IO.Path.GetFileName(d).StartsWith(".")).OrderBy(d => d).Select(d => (IProject)Node(d, p => new WorkspaceProject(this, p))).ToArray(); }
        }

        /// <summary>The project of that name, or of that folder.</summary>
        public IProject FindProject(string name) { return Projects.FirstOrDefault(p => p.Name == name || p.URI == name); }

        /// <summary>Files whose root a structured-file manager holds open.</summary>
        internal IEnumerable<IFile> OpenFiles
        {
            get { return nodes.Values.OfType<IFile>().Where(f => { var m = StructuredFileTypeManager.Instance.GetManager(f); return m != null && m.IsOpen(f); }).ToList(); }
        }

        internal IFile FileOf(string path) { return (IFile)Node(System.IO.Path.GetFullPath(path), p => new WorkspaceFile(this, p)); }

        internal IFolder FolderOf(string path)
        {
            path = System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            if (path == URI || !path.StartsWith(URI))
                return null;
            if (System.IO.Path.GetDirectoryName(path) == URI)
                return (IFolder)Node(path, p => new WorkspaceProject(this, p));
            return (IFolder)Node(path, p => new WorkspaceFolder(this, p));
        }

        internal IProject ProjectOf(string path)
        {
            string rest = path.Substring(Math.Min(path.Length, URI.Length)).TrimStart(System.IO.Path.DirectorySeparatorChar);
            int sep = rest.IndexOf(System.IO.Path.DirectorySeparatorChar);
            string name = sep < 0 ? rest : rest.Substring(0, sep);
            return name.Length == 0 ? null : (IProject)FolderOf(System.IO.Path.Combine(URI, name));
        }

        /// <summary>The node of a path inside the workspace, or null for paths outside it.</summary>
        public IWorkspaceNode FindNode(string path)
        {
            path = System.IO.Path.GetFullPath(path);
            if (System.IO.File.Exists(path)) return FileOf(path);
            if (Directory.Exists(path)) return FolderOf(path);
            return null;
        }

        private WorkspaceNode Node(string path, Func<string, WorkspaceNode> create)
        {
            WorkspaceNode node;
            if (!nodes.TryGetValue(path, out node))
                nodes[path] = node = create(path);
            return node;
        }

        public void Forget(IWorkspaceNode node)
        {
            nodes.Remove(node.URI);
            Fire(WorkspaceChangeFlags.Removed, node);
        }

        internal void Fire(WorkspaceChangeFlags flags, IWorkspaceNode node)
        {
            if (ResourceChange != null)
                ResourceChange(this, new WorkspaceEventArgs(flags, node));
        }
    }
}

namespace IXTADOR.AM.Core.Resources.Impl.Workspace.Transactions
{
    using IXTADOR.AM.Core.Resources.Workspace;

    public abstract class AbstractWorkspaceNodeTransaction : CommandBase
    {
        protected AbstractWorkspaceNodeTransaction(string name) : base(name) { }
        public IWorkspaceNode WorkspaceNode { get; protected set; }
    }

    /// <summary>Adds a file or folder that exists on disk to the workspace; undo deletes it.</summary>
    public class AddWorkspaceNodeTransaction : AbstractWorkspaceNodeTransaction
    {
        private readonly string uri;
        private readonly string typeName;

        public AddWorkspaceNodeTransaction(string name, string uri, string typeName, IFolder parent) : base(name)
        {
            this.uri = uri;
            this.typeName = typeName;
        }

        public override bool Execute()
        {
            var workspace = (Workspace)ResourcesPlugin.Workspace;
            if (typeName == typeof(IFolder).FullName)
                Directory.CreateDirectory(uri);
            WorkspaceNode = workspace.FindNode(uri);
            if (WorkspaceNode != null)
                workspace.Fire(WorkspaceChangeFlags.Added, WorkspaceNode);
            return WorkspaceNode != null;
        }

        public override bool Unexecute()
        {
            if (WorkspaceNode == null)
                return false;
            if (System.IO.File.Exists(uri))
                System.IO.File.Delete(uri);
            ((Workspace)ResourcesPlugin.Workspace).Forget(WorkspaceNode);
            return true;
        }
    }
}

namespace IXTADOR.AM.Core.Resources.StructuredFile
{
    using IXTADOR.AM.Core.Resources.Workspace;

    public interface IStructuredFileManager
    {
        bool IsOpen(IFile file);
        void Open(IFile file, IProgressMonitor monitor);
        void Close(IFile file, IProgressMonitor monitor);
        object GetAliasRoot(IFile file);
        string GetXPathFromObject(IFile file, object target);
        object GetObjectFromXPath(IFile file, string xpath);
        object[] GetElements(IFile file);
    }

    public class StructuredFileEventArgs : EventArgs
    {
        public StructuredFileEventArgs(IFile file) { File = file; }
        public IFile File { get; private set; }
    }

    public delegate void StructuredFileEventHandler(object source, StructuredFileEventArgs e);

    public abstract class StructuredFileManager : IStructuredFileManager
    {
        public static readonly object[] EmptyElements = new object[0];

        public abstract bool IsOpen(IFile file);
        public abstract void Open(IFile file, IProgressMonitor monitor);
        public abstract void Close(IFile file, IProgressMonitor monitor);
        public virtual object GetAliasRoot(IFile file) { return null; }
        public virtual string GetXPathFromObject(IFile file, object target) { return null; }
        public virtual object GetObjectFromXPath(IFile file, string xpath) { return null; }
        public virtual object[] GetElements(IFile file) { return EmptyElements; }
        /// <summary>Writes the open file back (the editor of a structured file saves through it).</summary>
        public virtual void Save(IFile file, IProgressMonitor monitor) { }

        protected virtual void OnBeforeOpen(IFile file) { }
        protected virtual void OnAfterOpen(IFile file) { StructuredFileTypeManager.Instance.RaiseAfterOpen(this, file); }
        protected virtual void OnBeforeClose(IFile file) { }
        protected virtual void OnAfterClose(IFile file) { }
    }

    /// <summary>The structured-file managers by file extension (with the dot, any case).</summary>
    public class StructuredFileTypeManager
    {
        public static readonly StructuredFileTypeManager Instance = new StructuredFileTypeManager();
        private readonly Dictionary<string, IStructuredFileManager> managers = new Dictionary<string, IStructuredFileManager>(StringComparer.OrdinalIgnoreCase);

        public event StructuredFileEventHandler AfterOpen;

        public void Register(string extension, IStructuredFileManager manager) { managers["." + extension.TrimStart('.')] = manager; }

        public IStructuredFileManager GetManager(IFile file)
        {
            IStructuredFileManager m;
            return file != null && file.FileExtension != null && managers.TryGetValue(file.FileExtension, out m) ? m : null;
        }

        public bool CanUseXPath(IFile file) { return GetManager(file) != null; }

        internal void RaiseAfterOpen(object source, IFile file)
        {
            if (AfterOpen != null)
                AfterOpen(source, new StructuredFileEventArgs(file));
        }
    }
}
