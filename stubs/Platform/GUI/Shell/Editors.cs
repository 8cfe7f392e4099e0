// Stand-in for the workbench host: IXTADOR.AM.GUI.Editors (file inputs, the editor of structured
// files, editors of parts of another editor's input, the errors dialog) and
// IXTADOR.AM.GUI.Editors.BPMN (a plain process-diagram editor: the diagram's objects as a tree).
using System;
using System.Drawing;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Editors
{
    /// <summary>An editor input over a workspace file; equal to any input over the same file.</summary>
    public class FileEditorInput : ObjectEditorInput
    {
        public FileEditorInput(IFile file) : base(file) { }

        public IFile File { get { return (IFile)TargetObject; } }

        public override string Name { get { return System.IO.Path.GetFileName(File.URI); } }
        public override string ToolTip { get { return File.URI; } }

        public override bool Equals(object obj)
        {
            var other = obj as FileEditorInput;
            return other != null ? string.Equals(File.URI, other.File.URI, StringComparison.Ordinal) : base.Equals(obj);
        }

        public override int GetHashCode() { return File.URI == null ? 0 : File.URI.GetHashCode(); }
    }

    /// <summary>The editor of a structured file: Init opens the file through its structured-file
    /// manager (its elements then show in the navigator), DoSave saves it through the manager. It
    /// has no control of its own: the workbench keeps it as a hidden editor.</summary>
    public class StructuredFileEditor : Editor
    {
        protected IFile file;

        public override void Init(IEditorSite editorSite, IEditorInput input)
        {
            base.Init(editorSite, input);
            file = input == null ? null : input.Storage as IFile;
            IStructuredFileManager manager = StructuredFileTypeManager.Instance.GetManager(file);
            if (manager != null && !manager.IsOpen(file))
                manager.Open(file, ProgressMonitor.Associated(file));
        }

        public override void DoSave(IProgressMonitor monitor)
        {
            var manager = StructuredFileTypeManager.Instance.GetManager(file) as StructuredFileManager;
            if (manager != null)
                manager.Save(file, monitor);
        }
    }

    /// <summary>An editor of a part of what other editors (its ancestors) edit; saving it saves
    /// them too.</summary>
    public abstract class DescendantEditor : Editor
    {
        public static readonly IEditor[] EmptyAncestors = new IEditor[0];
        public virtual IEditor[] Ancestors { get { return EmptyAncestors; } }
    }

    /// <summary>Lists error messages under a short explanation.</summary>
    public class ErrorsDialog : Form
    {
        public ErrorsDialog(string title, string detail, string[] errors)
        {
            Text = title;
            Size = new Size(560, 380);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            var label = new Label { Text = detail, Dock = DockStyle.Top, Height = 48, Padding = new Padding(6) };
            var list = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Text = string.Join(Environment.NewLine, errors ?? new string[0]) };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            ok.Click += delegate { Close(); };
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(6) };
            bottom.Controls.Add(ok);
            Controls.Add(list);
            Controls.Add(label);
            Controls.Add(bottom);
            AcceptButton = CancelButton = ok;
        }
    }
}

namespace IXTADOR.AM.GUI.Editors.BPMN
{
    /// <summary>Shows a process diagram's objects as a tree; its selection is the workbench's.</summary>
    public class DiagramEditor : Editor
    {
        private TreeViewer viewer;

        public BPD_Diagram Diagram { get; private set; }

        public override void Init(IEditorSite editorSite, IEditorInput input)
        {
            Diagram = input == null ? null : input.Storage as BPD_Diagram;
            if (Diagram == null)
                throw new OperationCanceledException();
            base.Init(editorSite, input);
            Diagram.Tree.ChangesPosted += delegate { IsDirty = Diagram.Tree.Dirty; };
        }

        public override void InitializeUIComponents()
        {
            viewer = new TreeViewer();
            viewer.ContentProvider = new ModelContentProvider();
            viewer.LabelProvider = new ModelLabelProvider();
            viewer.Input = Diagram;
            viewer.SetExpandedElement(Diagram, true);
            EditorSite.SelectionProvider = viewer;
        }

        public override Control Control { get { return viewer == null ? null : viewer.Control; } }

        public override void DoSave(IProgressMonitor monitor)
        {
            ModelFileManager.Save(ModelFileManager.GetFile(Diagram.Tree));
            IsDirty = false;
        }

        private static ITreeAdapter TreeAdapterOf(object element) { return Platform.AdapterManager.GetAdapter(element, typeof(ITreeAdapter)) as ITreeAdapter; }

        /// <summary>The diagram as the root; children, parents and labels through the model's tree adapter.</summary>
        private class ModelContentProvider : ITreeContentProvider
        {
            public object[] GetElements(object input) { return new[] { input }; }
            public object[] GetChildren(object element) { var a = TreeAdapterOf(element); return a == null ? new object[0] : a.GetChildren(element); }
            public object GetParent(object element) { var a = TreeAdapterOf(element); return a == null ? null : a.GetParent(element); }
            public bool HasChildren(object element) { var a = TreeAdapterOf(element); return a != null && a.HasChildren(element); }
            public void InputChanged(Viewer viewer, object oldInput, object newInput) { }
        }

        private class ModelLabelProvider : BaseImageListLabelProvider
        {
            public override string GetText(object element) { var a = TreeAdapterOf(element); return a == null ? base.GetText(element) : a.GetLabel(element); }
        }
    }
}
