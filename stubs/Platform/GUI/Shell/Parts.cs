// Stand-in for the workbench host: IXTADOR.AM.GUI (workbench parts: editors and views, editor
// inputs and sites, the layout interface, preference pages, clipboard/delete adapters) and
// IXTADOR.AM.GUI.Workbench (the Editor base, object inputs, part sites, selection events, the
// workbench interface).
using System;
using System.Windows.Forms;
using System.Xml;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Preferences;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Layouts;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI
{
    public class PropertyChangedArgs : EventArgs
    {
        public PropertyChangedArgs(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public interface IWorkbenchPart
    {
        IWorkbenchPartSite Site { get; }
        Control Control { get; }
        void Activate();
    }

    public interface IPartEvents
    {
        IWorkbenchPart ActivePart { get; }
    }

    public interface IEditorInput
    {
        string Name { get; }
        string ToolTip { get; }
        object Storage { get; }
    }

    public interface IEditorSite : IWorkbenchPartSite
    {
        IActionBars ActionBars { get; }
        bool Hidden { get; }
    }

    public interface IEditor : IWorkbenchPart
    {
        IEditorSite EditorSite { get; }
        IEditorInput EditorInput { get; }
        string Title { get; }
        bool IsDirty { get; }
        void DoSave(IProgressMonitor monitor);
    }

    /// <summary>Base of the views: the host calls Init, InitializeUIComponents, then shows Control.</summary>
    public abstract class View : IWorkbenchPart, IDisposable
    {
        public IViewSite ViewSite { get; private set; }
        public IWorkbenchPartSite Site { get { return ViewSite; } }
        public abstract Control Control { get; }

        public virtual void Init(IViewSite viewSite) { ViewSite = viewSite; }
        public virtual void Init(IViewSite viewSite, XmlElement memento) { Init(viewSite); }
        public virtual void InitializeUIComponents() { }
        public virtual void Activate() { }
        public virtual void SaveState(XmlElement memento) { }
        public virtual void Dispose() { }

        public bool InvokeRequired { get { return Control != null && Control.InvokeRequired; } }
        public object Invoke(Delegate method, object[] args) { return Control.Invoke(method, args); }

        internal string Identifier { get; set; }
        internal string Label { get; set; }
    }

    /// <summary>A page of Window > Preferences: the host shows Control, calls LoadFromPreferences
    /// first and SaveToPreferences on OK.</summary>
    public abstract class AbstractPreferencePage : IDisposable
    {
        protected string title;
        public string Title { get { return title; } set { title = value; } }
        public abstract Control Control { get; }
        protected virtual void LoadFromPreferences() { }
        protected virtual void SaveToPreferences() { }
        public virtual void PerformHelp() { }
        public virtual void Dispose() { }

        internal void Load() { LoadFromPreferences(); }
        internal void Save() { SaveToPreferences(); }
    }

    public interface IWorkbenchLayout
    {
        IEditor OpenEditor(IEditorInput input, string editorId);
        IEditor GetEditor(IEditorInput input);
        bool SaveEditor(IEditor editor, bool prompt);
        bool CloseEditor(IEditor editor, bool save);
        IEditor[] Editors { get; }
        IEditor ActiveEditor { get; }
        ISelection GetCurrentSelection();
        event PartSelectionChangedEventHandler SelectionChanged;
    }

    public interface IClipboardAdapter
    {
        bool CanCut(object source);
        void Cut(object source);
        bool CanCopy(object source);
        void Copy(object source);
        bool CanPaste(object target);
        void Paste(object target);
    }

    public interface IDeleteAdapter
    {
        bool CanDelete(object target);
        void Delete(object target);
    }
}

namespace IXTADOR.AM.GUI.Workbench
{
    public interface IWorkbench : IWin32Window
    {
        CommonLayout WorkbenchLayout { get; }
        EditorRegistry EditorRegistry { get; }
        PreferenceStore Preferences { get; }
    }

    public delegate void PartSelectionChangedEventHandler(object sender, PartSelectionChangedEventArgs args);

    public class PartSelectionChangedEventArgs : EventArgs
    {
        public PartSelectionChangedEventArgs(ISelection selection) { Selection = selection; }
        public ISelection Selection { get; private set; }
    }

    public interface IWorkbenchPartSite
    {
        IWorkbenchLayout WorkbenchLayout { get; }
        ISelectionProvider SelectionProvider { get; set; }
        void RegisterContextMenu(MenuManager menu, ISelectionProvider selectionProvider);
    }

    public interface IViewSite : IWorkbenchPartSite
    {
        IActionBars ActionBars { get; }
    }

    /// <summary>Base of the editors. Setting IsDirty or Title calls OnPropertyChanged, which tells
    /// the workbench (tab text, save state).</summary>
    public abstract class Editor : IEditor, IDisposable
    {
        private bool dirty;
        private string title;

        public IEditorSite EditorSite { get; private set; }
        public IWorkbenchPartSite Site { get { return EditorSite; } }
        public IEditorInput EditorInput { get; private set; }
        public virtual Control Control { get { return null; } }

        public virtual void Init(IEditorSite editorSite, IEditorInput input)
        {
            EditorSite = editorSite;
            EditorInput = input;
            if (title == null && input != null)
                title = input.Name;
        }

        public virtual void InitializeUIComponents() { }
        public virtual void Activate() { }
        public virtual void Dispose() { }
        public virtual void DoSave(IProgressMonitor monitor) { }

        public bool IsDirty
        {
            get { return dirty; }
            set { if (dirty != value) { dirty = value; OnPropertyChanged(new GUI.PropertyChangedArgs("IsDirty")); } }
        }

        public string Title
        {
            get { return title; }
            set { if (title != value) { title = value; OnPropertyChanged(new GUI.PropertyChangedArgs("Title")); } }
        }

        internal event EventHandler<GUI.PropertyChangedArgs> PropertyChanged;

        protected virtual void OnPropertyChanged(GUI.PropertyChangedArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, args);
        }
    }

    /// <summary>An editor input over any object; equal to any input over the same object.</summary>
    public class ObjectEditorInput : IEditorInput
    {
        public ObjectEditorInput(object targetObject) { TargetObject = targetObject; }

        public object TargetObject { get; private set; }
        public object Storage { get { return TargetObject; } }

        public virtual string Name
        {
            get
            {
                IWorkbenchAdapter adapter = Platform.AdapterManager.GetAdapter(TargetObject, typeof(IWorkbenchAdapter)) as IWorkbenchAdapter;
                string label = adapter == null ? null : adapter.GetLabel(TargetObject);
                return label ?? Convert.ToString(TargetObject);
            }
        }

        public virtual string ToolTip { get { return Name; } }

        public virtual ImageDescriptor Icon
        {
            get
            {
                IWorkbenchAdapter adapter = Platform.AdapterManager.GetAdapter(TargetObject, typeof(IWorkbenchAdapter)) as IWorkbenchAdapter;
                return adapter == null ? ImageDescriptor.Empty : adapter.GetImageDescriptor(TargetObject);
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ObjectEditorInput;
            return other != null && Equals(TargetObject, other.TargetObject);
        }

        public override int GetHashCode() { return TargetObject == null ? 0 : TargetObject.GetHashCode(); }
    }
}
