// Stand-in for the workbench host: IXTADOR.AM.GUI.Views.Navigator (the resource navigator view over
// the workspace, new-file and add-existing-file wizards), IXTADOR.AM.GUI.Views.Navigator.BPMN (the
// navigator's sorter) and IXTADOR.AM.GUI.Views.Registration (trial monitor: the licensing kit is
// absent, so no trial is ever valid).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Impl.Workspace.Transactions;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator.BPMN;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Views.Navigator
{
    /// <summary>The workspace as a tree: projects, folders, files and, through the registered
    /// workbench adapters, the elements of structured files. Double click opens the default editor;
    /// the context menu holds New, the edit actions and the object contributions; F2 renames in
    /// place through the element's ITextEditProvider.</summary>
    public class ResourceNavigator : View
    {
        internal const string ViewIdentifier = "IXTADOR.AM.GUI.Views.Navigator.ResourceNavigator";
        private TreeViewer viewer;
        private readonly Dictionary<string, Actions.Action> editActions = new Dictionary<string, Actions.Action>();

        public ResourceNavigator() { Instance = this; }

        public static ResourceNavigator Instance { get; private set; }
        public TreeViewer Viewer { get { return viewer; } }
        public override Control Control { get { return viewer == null ? null : viewer.Control; } }

        public override void InitializeUIComponents()
        {
            WorkspaceWorkbenchAdapter.Register();
            viewer = new TreeViewer();
            viewer.ContentProvider = new BaseWorkbenchContentProvider();
            viewer.LabelProvider = new WorkbenchImageListLabelProvider();
            viewer.Sorter = new NavigatorSorter();
            viewer.Input = ResourcesPlugin.Workspace;
            Site.SelectionProvider = viewer;
            viewer.Open += (s, e) => OpenElement(((IStructuredSelection)e.Selection).FirstElement);
            viewer.SelectionChanged += (s, e) => UpdateActions();
            ((TreeView)viewer.Control).BeforeExpand += (s, e) => OpenFileEditor(e.Node.Tag as IFile);
            viewer.Control.KeyDown += (s, e) => { if (e.KeyCode == Keys.F2) Run("rename"); else if (e.KeyCode == Keys.Delete) Run("delete"); };
            ResourcesPlugin.Workspace.ResourceChange += Workspace_ResourceChange;
            ResourcesPlugin.StructuredFileTypeManager.AfterOpen += StructuredFile_AfterOpen;

            var menu = new MenuManager();
            viewer.Control.ContextMenuStrip = menu.CreateContextMenu();
            Site.RegisterContextMenu(menu, viewer);

            AddEditAction("cut", "Cut", "Ctrl+X", e => Clipboard(e) != null && Clipboard(e).CanCut(e), e => Clipboard(e).Cut(e));
            AddEditAction("copy", "Copy", "Ctrl+C", e => Clipboard(e) != null && Clipboard(e).CanCopy(e), e => Clipboard(e).Copy(e));
            AddEditAction("paste", "Paste", "Ctrl+V", e => Clipboard(e) != null && Clipboard(e).CanPaste(e), e => Clipboard(e).Paste(e));
            AddEditAction("delete", "Delete", "Del", e => Deleter(e) != null && Deleter(e).CanDelete(e), e => Deleter(e).Delete(e));
            AddEditAction("rename", "Rename", "F2", e => e != null && EditProvider(e) != null, e => viewer.BeginEdit(e));
            UpdateActions();
        }

        /// <summary>The New sub-menu (wizards) and the edit actions; the host adds them when the
        /// context menu opens, before the object contributions.</summary>
        internal void AddStandardItems(MenuManager menu)
        {
            var newMenu = new MenuManager("New", "New");
            foreach (NewFileEntry entry in WorkbenchRegistry.NewFileWizards)
            {
                NewFileEntry e = entry;
                newMenu.Add(new ActionItem(new CallbackAction(e.Type.FullName + ".New", e.Label, () => NewFile.RunWizard(e, SelectedFolder()))));
            }
            newMenu.Add(new GroupMarkerItem("Additions", true));
            menu.AppendToGroup("New", newMenu);
            var addMenu = new MenuManager("AddExisting", "Add existing");
            foreach (AddExistingEntry entry in WorkbenchRegistry.AddExistingWizards)
            {
                AddExistingEntry e = entry;
                addMenu.Add(new ActionItem(new CallbackAction(e.Type.FullName + ".Add", e.Label, () => AddExistingFile.RunWizard(e, SelectedFolder()))));
            }
            menu.AppendToGroup("New", addMenu);
            UpdateActions();
            foreach (Actions.Action action in editActions.Values)
                menu.AppendToGroup("Edit", new ActionItem(action));
        }

        /// <summary>The folder new files go to: the selected folder or project, the folder of the
        /// selected file, else the first project.</summary>
        internal IFolder SelectedFolder()
        {
            object element = viewer == null ? null : viewer.Selection.FirstElement;
            while (element != null && !(element is IFolder) && !(element is IFile))
            {
                IWorkbenchAdapter adapter = Platform.AdapterManager.GetAdapter(element, typeof(IWorkbenchAdapter)) as IWorkbenchAdapter;
                element = adapter == null ? null : adapter.GetParent(element);
            }
            if (element is IFile)
                return ((IFile)element).ParentFolder;
            return element as IFolder ?? ResourcesPlugin.Workspace.Projects.FirstOrDefault() as IFolder;
        }

        internal void Run(string actionId)
        {
            Actions.Action action;
            UpdateActions();
            if (editActions.TryGetValue(actionId, out action) && action.Enabled)
                WorkbenchWindow.Guarded(action.Run);
        }

        private void AddEditAction(string id, string text, string accelerator, Func<object, bool> canRun, Action<object> run)
        {
            var action = new NavigatorAction(this, canRun, run) { Identifier = id, Text = text, Accelerator = Actions.Action.ParseAccelerator(accelerator) };
            editActions[id] = action;
            ViewSite.ActionBars.SetGlobalActionHandler(id, action);
        }

        private void UpdateActions()
        {
            foreach (NavigatorAction action in editActions.Values)
                action.Update();
        }

        private static IClipboardAdapter Clipboard(object e) { return Platform.AdapterManager.GetAdapter(e, typeof(IClipboardAdapter)) as IClipboardAdapter; }
        private static IDeleteAdapter Deleter(object e) { return Platform.AdapterManager.GetAdapter(e, typeof(IDeleteAdapter)) as IDeleteAdapter; }
        private static ITextEditProvider EditProvider(object e) { return Platform.AdapterManager.GetAdapter(e, typeof(ITextEditProvider)) as ITextEditProvider; }

        /// <summary>Opens the default editor of a file (by extension) or of another element (by type).</summary>
        private void OpenElement(object element)
        {
            if (element == null)
                return;
            var file = element as IFile;
            IEditorDescriptor editor = file != null ? GUIPlugin.Workbench.EditorRegistry.GetDefaultEditor(file) : GUIPlugin.Workbench.EditorRegistry.GetDefaultEditorFor(element);
            IEditor opened = null;
            if (editor != null)
                WorkbenchWindow.Guarded(() => opened = GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(file != null ? new FileEditorInput(file) : new ObjectEditorInput(element), editor.Identifier));
            if (opened != null && opened.EditorSite.Hidden)
                viewer.SetExpandedElement(element, true);
        }

        /// <summary>A structured file opened through its manager or shown expanded gets its (hidden)
        /// structured-file editor, so that its changes can be saved.</summary>
        private void OpenFileEditor(IFile file)
        {
            IEditorDescriptor editor = file == null ? null : GUIPlugin.Workbench.EditorRegistry.GetDefaultEditor(file);
            if (editor == null || !typeof(StructuredFileEditor).IsAssignableFrom(((EditorDescriptor)editor).Type))
                return;
            if (GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new FileEditorInput(file)) == null && !new FileEditorInput(file).Equals(GUIPlugin.Workbench.WorkbenchLayout.Initializing))
                WorkbenchWindow.Guarded(() => GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(new FileEditorInput(file), editor.Identifier));
        }

        private void StructuredFile_AfterOpen(object source, Core.Resources.StructuredFile.StructuredFileEventArgs e) { OpenFileEditor(e.File); }

        private void Workspace_ResourceChange(IWorkspace sender, WorkspaceEventArgs args)
        {
            if (args.Flags != WorkspaceChangeFlags.Added && args.Flags != WorkspaceChangeFlags.Removed)
                return;
            if (viewer.Control.InvokeRequired)
            {
                viewer.Control.BeginInvoke(new WorkspaceEventHandler(Workspace_ResourceChange), sender, args);
                return;
            }
            object parent = args.Resource.Parent ?? (object)ResourcesPlugin.Workspace;
            viewer.Refresh(args.Resource.Parent is IProject || args.Resource.Parent is IFolder ? parent : null);
        }

        public override void Dispose()
        {
            ResourcesPlugin.Workspace.ResourceChange -= Workspace_ResourceChange;
            ResourcesPlugin.StructuredFileTypeManager.AfterOpen -= StructuredFile_AfterOpen;
            if (Instance == this)
                Instance = null;
        }

        /// <summary>An edit action on the navigator's selected element.</summary>
        private class NavigatorAction : Actions.Action
        {
            private readonly ResourceNavigator navigator;
            private readonly Func<object, bool> canRun;
            private readonly Action<object> run;

            public NavigatorAction(ResourceNavigator navigator, Func<object, bool> canRun, Action<object> run) { this.navigator = navigator; this.canRun = canRun; this.run = run; }

            private object Element { get { return navigator.viewer.Selection.FirstElement; } }

            public void Update() { object e = Element; Enabled = e != null && canRun(e); }

            public override void Run()
            {
                object e = Element;
                if (e == null || !canRun(e))
                    return;
                run(e);
                if (Identifier != "rename" && Identifier != "copy")
                    navigator.viewer.Refresh();
                navigator.UpdateActions();
            }
        }
    }

    /// <summary>A File > New wizard: the host asks for the name (the default name plus the registered
    /// extension, numbered if taken) in the selected folder and calls Create with the new file's path.</summary>
    public abstract class NewFile
    {
        protected NewFile(string defaultName) { DefaultName = defaultName; }

        internal string DefaultName { get; private set; }

        public abstract object Create(IFolder parentFolder, string uri);

        internal static void RunWizard(NewFileEntry entry, IFolder folder)
        {
            if (folder == null)
            {
                MessageBox.Show(GUIPlugin.Workbench, "Create a project first: a sub-folder of the workspace folder.", entry.Label);
                return;
            }
            var wizard = (NewFile)Activator.CreateInstance(entry.Type, true);
            string ext = string.IsNullOrEmpty(entry.Extension) ? "" : "." + entry.Extension.TrimStart('.');
            string name = string.IsNullOrEmpty(wizard.DefaultName) ? "New file" : wizard.DefaultName;
            if (ext.Length > 0 && !name.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                name += ext;
            name = Core.Runtime.NumberedName.WindowsFile.GetName(name, Directory.GetFileSystemEntries(folder.URI).Select(System.IO.Path.GetFileName).ToArray());
            name = WorkbenchWindow.AskText(entry.Label, "File name:", name);
            if (string.IsNullOrEmpty(name))
                return;
            if (ext.Length > 0 && System.IO.Path.GetExtension(name).Length == 0)
                name += ext;
            string uri = System.IO.Path.Combine(folder.URI, name);
            if (File.Exists(uri) || Directory.Exists(uri))
            {
                MessageBox.Show(GUIPlugin.Workbench, "\"" + name + "\" exists already.", entry.Label, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            object node = wizard.Create(folder, uri);
            Select(folder, node);
        }

        internal static void Select(IFolder folder, object node)
        {
            TreeViewer viewer = ResourceNavigator.Instance == null ? null : ResourceNavigator.Instance.Viewer;
            if (viewer == null || node == null)
                return;
            viewer.Refresh(folder);
            viewer.SetExpandedElement(folder, true);
            viewer.Selection = new StructuredSelection(node);
        }
    }

    /// <summary>A File > Add existing wizard: copies a chosen file (matching the filter) into the
    /// selected folder and adds it to the workspace; shows the error text when the file does not
    /// match or cannot be added.</summary>
    public class AddExistingFile
    {
        public AddExistingFile(string filter, string error) { Filter = filter; Error = error; }

        internal string Filter { get; private set; }
        internal string Error { get; private set; }

        internal static void RunWizard(AddExistingEntry entry, IFolder folder)
        {
            var wizard = (AddExistingFile)Activator.CreateInstance(entry.Type, true);
            if (folder == null)
            {
                MessageBox.Show(GUIPlugin.Workbench, "Create a project first: a sub-folder of the workspace folder.", entry.Label);
                return;
            }
            using (var dialog = new OpenFileDialog { Title = entry.Label, InitialDirectory = folder.URI, Multiselect = false })
            {
                try { dialog.Filter = wizard.Filter; } catch (ArgumentException) { }
                if (dialog.ShowDialog(GUIPlugin.Workbench) != DialogResult.OK)
                    return;
                Select(folder, wizard.Add(folder, dialog.FileName, entry.Label));
            }
        }

        internal object Add(IFolder folder, string source, string title)
        {
            string target = System.IO.Path.Combine(folder.URI, System.IO.Path.GetFileName(source));
            bool inPlace = string.Equals(System.IO.Path.GetFullPath(source), System.IO.Path.GetFullPath(target), StringComparison.Ordinal);
            if (!Matches(source) || (!inPlace && File.Exists(target)))
            {
                MessageBox.Show(GUIPlugin.Workbench, Error ?? "The file cannot be added.", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            if (!inPlace)
                File.Copy(source, target);
            var transaction = new AddWorkspaceNodeTransaction("Add " + System.IO.Path.GetFileName(target), target, typeof(IFile).FullName, folder);
            transaction.Do();
            return transaction.WorkspaceNode;
        }

        /// <summary>True if the file name matches one of the filter's patterns ("Text|*.a;*.b|...").</summary>
        private bool Matches(string path)
        {
            string[] parts = (Filter ?? "*.*").Split('|');
            var patterns = parts.Where((p, i) => i % 2 == 1 || parts.Length == 1).SelectMany(p => p.Split(';')).Select(p => p.Trim());
            string ext = System.IO.Path.GetExtension(path);
            return patterns.Any(p => p == "*" || p == "*.*" || (p.StartsWith("*.") && string.Equals(p.Substring(1), ext, StringComparison.OrdinalIgnoreCase)));
        }

        private static void Select(IFolder folder, object node) { NewFile.Select(folder, node); }
    }
}

namespace IXTADOR.AM.GUI.Views.Navigator.BPMN
{
    /// <summary>Orders the navigator: folders before files, then by label; other elements by the
    /// sub-sorter registered for their type, else in the order their parent gives them.</summary>
    public class NavigatorSorter : ViewerSorter
    {
        private static readonly List<KeyValuePair<Type, ViewerSorter>> subSorters = new List<KeyValuePair<Type, ViewerSorter>>();

        public static void AddSubSorter(Type type, ViewerSorter sorter) { subSorters.Add(new KeyValuePair<Type, ViewerSorter>(type, sorter)); }

        public override int Compare(Viewer viewer, object element1, object element2)
        {
            if (element1 is IWorkspaceNode && element2 is IWorkspaceNode)
            {
                int kind = (element1 is IFile ? 1 : 0) - (element2 is IFile ? 1 : 0);
                return kind != 0 ? kind : base.Compare(viewer, element1, element2);
            }
            ViewerSorter sorter = SorterFor(element1);
            return sorter != null && sorter == SorterFor(element2) ? sorter.Compare(viewer, element1, element2) : 0;
        }

        private static ViewerSorter SorterFor(object element)
        {
            return subSorters.Where(s => s.Key.IsInstanceOfType(element)).Select(s => s.Value).FirstOrDefault();
        }
    }
}

namespace IXTADOR.AM.GUI.Views.Registration
{
    /// <summary>The licensing kit is absent: the application counts as a trial, and the trial has
    /// always expired.</summary>
    public static class TrialMonitor
    {
        public enum RTCfg { APPLICATION_TRIAL }

        public static RTCfg Configuration() { return RTCfg.APPLICATION_TRIAL; }

        public static bool IsExpired() { return true; }
    }
}
