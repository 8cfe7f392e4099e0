// Stand-in for the workbench host: the main window (IXTADOR.AM.GUI.Plugin.WorkbenchWindow) with its
// menus (File, Edit, Actions, Window), the preferences dialog (IXTADOR.AM.GUI.Preferences) and the
// GUI namespaces the plug-ins import but take no type from.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.Core.Runtime.Preferences;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Layouts;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Preferences;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Plugin
{
    /// <summary>The main window: navigator on the left, editor tabs on the right, view tabs below
    /// them. Made by GUIPlugin.OpenWorkbench(); Application.Run(window) runs it, tests call its
    /// layout directly.</summary>
    public class WorkbenchWindow : Form, IWorkbench
    {
        private static readonly string[] EditIds = { "undo", "redo", "cut", "copy", "paste", "delete", "rename" };
        private readonly CommonLayout layout;
        private readonly EditorRegistry editorRegistry = new EditorRegistry();
        private readonly PreferenceStore preferences;
        private readonly SplitContainer rightSplit;
        private readonly string stateFile;
        private readonly XmlDocument state = new XmlDocument();
        private readonly List<KeyValuePair<WorkbenchActionDelegate, IAction>> workbenchActions = new List<KeyValuePair<WorkbenchActionDelegate, IAction>>();
        private readonly Dictionary<string, ToolStripMenuItem> editItems = new Dictionary<string, ToolStripMenuItem>();

        public WorkbenchWindow()
        {
            string metadata = System.IO.Path.Combine(ResourcesPlugin.Workspace.URI, ".metadata");
            Directory.CreateDirectory(metadata);
            preferences = new PreferenceStore(System.IO.Path.Combine(metadata, "workbench.preferences.xml"));
            stateFile = System.IO.Path.Combine(metadata, "workbench.xml");
            try { state.Load(stateFile); } catch (Exception) { state.LoadXml("<workbench/>"); }

            Text = "Workbench - " + ResourcesPlugin.Workspace.URI;
            Size = new Size(1200, 800);
            layout = new CommonLayout(this);
            rightSplit = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 450, Panel2Collapsed = true };
            rightSplit.Panel1.Controls.Add(layout.EditorTabs);
            rightSplit.Panel2.Controls.Add(layout.ViewTabs);
            var mainSplit = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 300 };
            mainSplit.Panel1.Controls.Add(layout.NavigatorPanel);
            mainSplit.Panel2.Controls.Add(rightSplit);
            Controls.Add(mainSplit);
            var menu = new MenuStrip();
            menu.Items.AddRange(new ToolStripItem[] { CreateFileMenu(), CreateEditMenu(), CreateActionsMenu(), CreateWindowMenu() });
            Controls.Add(menu);
            MainMenuStrip = menu;

            layout.SelectionChanged += (s, e) => { EnsureWorkbenchActions(); foreach (var a in workbenchActions) Guarded(() => a.Key.SelectionChanged(a.Value, e.Selection)); };
            layout.AddNavigator(new ResourceNavigator());
            UndoStackUtility.Instance.Changed += delegate { if (layout.Navigator != null && !IsDisposed) layout.Navigator.Viewer.Refresh(); };
        }

        /// <summary>Set by the start before the message loop runs: a user is there to answer dialogs.</summary>
        public static bool UserPresent { get; set; }

        public CommonLayout WorkbenchLayout { get { return layout; } }
        public EditorRegistry EditorRegistry { get { return editorRegistry; } }
        public PreferenceStore Preferences { get { return preferences; } }

        /// <summary>Runs a UI command; an error is logged and, with a user there, shown (else rethrown).</summary>
        internal static void Guarded(System.Action command)
        {
            try
            {
                command();
            }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                Platform.Log(new Status(StatusSeverities.Error, GUIPlugin.Identifier, 0, e.Message, e));
                if (!UserPresent)
                    throw;
                MessageBox.Show(GUIPlugin.Workbench, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Asks the user; without a user (tests) nobody is there to ask, and the answer is Yes.</summary>
        internal static DialogResult Confirm(string text, string caption, MessageBoxButtons buttons)
        {
            return UserPresent ? MessageBox.Show(GUIPlugin.Workbench, text, caption, buttons, MessageBoxIcon.Question) : DialogResult.Yes;
        }

        /// <summary>Asks for a line of text; without a user the proposal is the answer.</summary>
        internal static string AskText(string caption, string prompt, string proposal)
        {
            if (!UserPresent)
                return proposal;
            using (var form = new Form { Text = caption, Size = new Size(420, 140), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var label = new Label { Text = prompt, Location = new Point(10, 10), AutoSize = true };
                var box = new TextBox { Text = proposal, Location = new Point(10, 32), Width = 385 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(240, 64) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(320, 64) };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(GUIPlugin.Workbench) == DialogResult.OK ? box.Text.Trim() : null;
            }
        }

        internal void ShowViewArea(bool show) { rightSplit.Panel2Collapsed = !show; }

        /// <summary>The saved state of a view (an element of .metadata/workbench.xml).</summary>
        internal XmlElement LoadMemento(string viewId)
        {
            var saved = state.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == viewId);
            if (saved != null)
                return saved;
            XmlElement memento = state.CreateElement("view");
            memento.SetAttribute("id", viewId);
            return memento;
        }

        internal void SaveMemento(View view)
        {
            XmlElement memento = state.CreateElement("view");
            memento.SetAttribute("id", view.Identifier);
            Guarded(() => view.SaveState(memento));
            var old = state.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == view.Identifier);
            if (old != null)
                state.DocumentElement.ReplaceChild(memento, old);
            else
                state.DocumentElement.AppendChild(memento);
            try { state.Save(stateFile); } catch (IOException) { }
        }

        /// <summary>Saves the active editor; with the navigator active, the editor of the file the
        /// selection lies in. Ancestors of a descendant editor are saved with it.</summary>
        internal void SaveActive()
        {
            IEditor editor = layout.ActivePart as IEditor;
            if (editor == null)
            {
                object element = layout.GetCurrentSelection() is IStructuredSelection ? ((IStructuredSelection)layout.GetCurrentSelection()).FirstElement : null;
                while (element != null && !(element is IFile))
                {
                    var adapter = Platform.AdapterManager.GetAdapter(element, typeof(IWorkbenchAdapter)) as IWorkbenchAdapter;
                    element = adapter == null ? null : adapter.GetParent(element);
                }
                editor = element == null ? null : layout.GetEditor(new FileEditorInput((IFile)element));
            }
            if (editor == null)
                return;
            Save(editor);
        }

        /// <summary>Saves the editor, then the ancestors of a descendant editor (they hold what it wrote).</summary>
        private void Save(IEditor editor)
        {
            layout.SaveEditor(editor, false);
            var descendant = editor as DescendantEditor;
            if (descendant != null)
                foreach (IEditor ancestor in descendant.Ancestors)
                    layout.SaveEditor(ancestor, false);
        }

        private ToolStripMenuItem CreateFileMenu()
        {
            var file = new ToolStripMenuItem("&File");
            var newMenu = new ToolStripMenuItem("&New");
            var addMenu = new ToolStripMenuItem("&Add existing");
            newMenu.DropDownItems.Add("(empty)");
            addMenu.DropDownItems.Add("(empty)");
            newMenu.DropDownOpening += delegate
            {
                Fill(newMenu, WorkbenchRegistry.NewFileWizards.Select(w => new ToolStripMenuItem(w.Label, null, delegate { Guarded(() => NewFile.RunWizard(w, layout.Navigator.SelectedFolder())); })));
            };
            addMenu.DropDownOpening += delegate
            {
                Fill(addMenu, WorkbenchRegistry.AddExistingWizards.Select(w => new ToolStripMenuItem(w.Label, null, delegate { Guarded(() => AddExistingFile.RunWizard(w, layout.Navigator.SelectedFolder())); })));
            };
            file.DropDownItems.AddRange(new ToolStripItem[]
            {
                newMenu, addMenu, new ToolStripSeparator(),
                new ToolStripMenuItem("&Save", null, delegate { Guarded(SaveActive); }) { ShortcutKeys = Keys.Control | Keys.S },
                new ToolStripMenuItem("Save A&ll", null, delegate { Guarded(() => { foreach (IEditor e in layout.Editors) Save(e); }); }) { ShortcutKeys = Keys.Control | Keys.Shift | Keys.S },
                new ToolStripMenuItem("&Close Editor", null, delegate { Guarded(() => layout.CloseEditor(layout.ActiveEditor, true)); }) { ShortcutKeys = Keys.Control | Keys.W },
                new ToolStripSeparator(),
                new ToolStripMenuItem("E&xit", null, delegate { Close(); }),
            });
            return file;
        }

        private ToolStripMenuItem CreateEditMenu()
        {
            var edit = new ToolStripMenuItem("&Edit");
            string[] labels = { "&Undo", "&Redo", "Cu&t", "&Copy", "&Paste", "&Delete", "Re&name" };
            Keys[] keys = { Keys.Control | Keys.Z, Keys.Control | Keys.Y, Keys.Control | Keys.X, Keys.Control | Keys.C, Keys.Control | Keys.V, Keys.None, Keys.None };
            for (int i = 0; i < EditIds.Length; i++)
            {
                string id = EditIds[i];
                var item = new ToolStripMenuItem(labels[i], null, delegate { Guarded(() => RunEdit(id)); });
                if (keys[i] != Keys.None)
                    item.ShortcutKeys = keys[i];
                editItems[id] = item;
                edit.DropDownItems.Add(item);
                if (id == "redo" || id == "delete")
                    edit.DropDownItems.Add(new ToolStripSeparator());
            }
            edit.DropDownOpening += delegate { foreach (string id in EditIds) editItems[id].Enabled = CanRunEdit(id); };
            edit.DropDownClosed += delegate { foreach (ToolStripMenuItem item in editItems.Values) item.Enabled = true; };
            return edit;
        }

        private ToolStripMenuItem CreateActionsMenu()
        {
            var actions = new ToolStripMenuItem("&Actions");
            actions.DropDownItems.Add("(empty)");
            actions.DropDownOpening += delegate
            {
                EnsureWorkbenchActions();
                List<ToolStripItem> items = workbenchActions.Select(a => ContributionManager.Bind(a.Value, false)).ToList();
                if (items.Count == 0)
                    items.Add(new ToolStripMenuItem("(empty)") { Enabled = false });
                ContributionManager.Fill(actions.DropDownItems, items);
            };
            return actions;
        }

        private ToolStripMenuItem CreateWindowMenu()
        {
            var window = new ToolStripMenuItem("&Window");
            var showView = new ToolStripMenuItem("Show &View");
            showView.DropDownItems.Add("(empty)");
            showView.DropDownOpening += delegate
            {
                Fill(showView, WorkbenchRegistry.Views.Select(v => new ToolStripMenuItem(v.Label, null, delegate { Guarded(() => layout.ShowView(v.Id)); })));
            };
            window.DropDownItems.Add(showView);
            window.DropDownItems.Add(new ToolStripMenuItem("&Preferences...", null, delegate
            {
                Guarded(() => { using (var dialog = new PreferencesDialog()) dialog.ShowDialog(this); });
            }));
            return window;
        }

        private static void Fill(ToolStripMenuItem menu, IEnumerable<ToolStripMenuItem> items)
        {
            List<ToolStripItem> list = items.Cast<ToolStripItem>().ToList();
            if (list.Count == 0)
                list.Add(new ToolStripMenuItem("(empty)") { Enabled = false });
            ContributionManager.Fill(menu.DropDownItems, list);
        }

        /// <summary>Makes the delegates of the registered workbench actions not made yet.</summary>
        private void EnsureWorkbenchActions()
        {
            for (int i = workbenchActions.Count; i < WorkbenchRegistry.WorkbenchActions.Count; i++)
            {
                WorkbenchActionEntry entry = WorkbenchRegistry.WorkbenchActions[i];
                var actionDelegate = (WorkbenchActionDelegate)Activator.CreateInstance(entry.Type, true);
                IAction action = new DelegateAction(actionDelegate, entry.Id, entry.Label, entry.Icon, entry.PluginId);
                workbenchActions.Add(new KeyValuePair<WorkbenchActionDelegate, IAction>(actionDelegate, action));
                actionDelegate.SelectionChanged(action, layout.GetCurrentSelection());
            }
        }

        private IAction Handler(string id)
        {
            var site = layout.ActivePart == null ? null : layout.ActivePart.Site as PartSite;
            return site == null ? null : site.Bars.GetGlobalActionHandler(id);
        }

        private TextBoxBase FocusedTextBox()
        {
            Control c = ActiveControl;
            while (c is ContainerControl && ((ContainerControl)c).ActiveControl != null)
                c = ((ContainerControl)c).ActiveControl;
            return c as TextBoxBase;
        }

        /// <summary>The active part's handler decides; without one, a focused text box; undo and
        /// redo then fall back to the workbench's undo stack.</summary>
        private bool CanRunEdit(string id)
        {
            IAction handler = Handler(id);
            if (handler != null)
                return handler.Enabled;
            TextBoxBase box = FocusedTextBox();
            if (box != null && id != "rename")
                return id == "undo" ? box.CanUndo || UndoStackUtility.Instance.CanUndo : id != "redo" || UndoStackUtility.Instance.CanRedo;
            return id == "undo" ? UndoStackUtility.Instance.CanUndo : id == "redo" && UndoStackUtility.Instance.CanRedo;
        }

        private void RunEdit(string id)
        {
            IAction handler = Handler(id);
            if (handler != null)
            {
                if (handler.Enabled)
                    handler.Run();
                return;
            }
            TextBoxBase box = FocusedTextBox();
            if (box != null)
            {
                switch (id)
                {
                    case "cut": box.Cut(); return;
                    case "copy": box.Copy(); return;
                    case "paste": box.Paste(); return;
                    case "delete": box.SelectedText = ""; return;
                    case "undo": if (box.CanUndo) { box.Undo(); return; } break;
                }
            }
            if (id == "undo")
                UndoStackUtility.Instance.Undo();
            else if (id == "redo")
                UndoStackUtility.Instance.Redo();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel)
                return;
            foreach (IEditor editor in layout.Editors.Where(x => x.IsDirty))
            {
                DialogResult answer = Confirm("Save the changes to " + editor.Title + "?", "Exit", MessageBoxButtons.YesNoCancel);
                if (answer == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (answer == DialogResult.Yes)
                    Guarded(() => editor.DoSave(new NullProgressMonitor()));
            }
            foreach (View view in layout.Views)
                layout.CloseView(view);
            foreach (IEditor editor in layout.Editors)
                layout.CloseEditor(editor, false);
            if (layout.Navigator != null)
            {
                SaveMemento(layout.Navigator);
                layout.Navigator.Dispose();
            }
        }
    }
}

namespace IXTADOR.AM.GUI.Preferences
{
    /// <summary>Window > Preferences: the registered pages by title; a page loads its values when
    /// first shown; OK saves the pages that were shown.</summary>
    public class PreferencesDialog : Form
    {
        private readonly List<AbstractPreferencePage> pages = new List<AbstractPreferencePage>();
        private readonly HashSet<AbstractPreferencePage> loaded = new HashSet<AbstractPreferencePage>();
        private readonly ListBox list = new ListBox { Dock = DockStyle.Left, Width = 180 };
        private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6) };

        public PreferencesDialog()
        {
            Text = "Preferences";
            Size = new Size(760, 540);
            StartPosition = FormStartPosition.CenterParent;
            foreach (Type type in Plugin.WorkbenchRegistry.PreferencePages)
                Plugin.WorkbenchWindow.Guarded(() => pages.Add((AbstractPreferencePage)Activator.CreateInstance(type, true)));
            foreach (AbstractPreferencePage page in pages)
                list.Items.Add(page.Title ?? page.GetType().Name);
            list.SelectedIndexChanged += delegate { ShowPage(list.SelectedIndex < 0 ? null : pages[list.SelectedIndex]); };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 90, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 90, Dock = DockStyle.Right };
            var help = new Button { Text = "Help", Width = 90, Dock = DockStyle.Left };
            help.Click += delegate { if (list.SelectedIndex >= 0) Plugin.WorkbenchWindow.Guarded(pages[list.SelectedIndex].PerformHelp); };
            ok.Click += delegate { foreach (AbstractPreferencePage page in loaded) Plugin.WorkbenchWindow.Guarded(page.Save); };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 36, Padding = new Padding(6) };
            buttons.Controls.AddRange(new Control[] { help, ok, cancel });
            Controls.Add(pagePanel);
            Controls.Add(list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            if (pages.Count > 0)
                list.SelectedIndex = 0;
        }

        private void ShowPage(AbstractPreferencePage page)
        {
            pagePanel.Controls.Clear();
            if (page == null)
                return;
            if (loaded.Add(page))
                Plugin.WorkbenchWindow.Guarded(page.Load);
            if (page.Control != null)
            {
                page.Control.Dock = DockStyle.Fill;
                pagePanel.Controls.Add(page.Control);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                pagePanel.Controls.Clear();
                foreach (AbstractPreferencePage page in pages)
                    Plugin.WorkbenchWindow.Guarded(page.Dispose);
            }
            base.Dispose(disposing);
        }
    }
}

namespace IXTADOR.AM.GUI.Views.ViewSelections { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Views.ProcessModel.BPObjects { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Views.ExplorerView { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Workbench.Views { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Workbench.Browser { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Workbench.Editors { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Workbench.Perspectives { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Editors.Browsers { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Editors.PropertyEditors { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Editors.Property { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Editors.BPObjects.BPMN { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Actions.GeneralActions { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Internal.Wizards { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Internal.Transactions { internal static class ShellNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Wizard { internal static class ShellNamespaceMarker { } }
