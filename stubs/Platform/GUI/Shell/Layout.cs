// Stand-in for the workbench host: IXTADOR.AM.GUI.Layouts (the layout of the main window: the
// navigator, the editor tabs, the view tabs; it opens, saves and closes editors, shows views, keeps
// the active part and raises the workbench selection) and the sites of the parts.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Internal;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Layouts
{
    public class CommonLayout : IWorkbenchLayout, IPartEvents, IWin32Window
    {
        private readonly WorkbenchWindow window;
        private readonly List<IEditor> editors = new List<IEditor>();
        private readonly List<View> views = new List<View>();
        private IWorkbenchPart activePart;
        private IEditor activeEditor;
        private ISelection selection = StructuredSelection.Empty;

        internal readonly TabControl EditorTabs = new TabControl { Dock = DockStyle.Fill };
        internal readonly TabControl ViewTabs = new TabControl { Dock = DockStyle.Fill };
        internal readonly Panel NavigatorPanel = new Panel { Dock = DockStyle.Fill };

        internal CommonLayout(WorkbenchWindow window)
        {
            this.window = window;
            EditorTabs.SelectedIndexChanged += delegate { PartOf(EditorTabs); };
            EditorTabs.Enter += delegate { PartOf(EditorTabs); };
            ViewTabs.SelectedIndexChanged += delegate { PartOf(ViewTabs); };
            ViewTabs.Enter += delegate { PartOf(ViewTabs); };
            NavigatorPanel.Enter += delegate { if (Navigator != null) SetActivePart(Navigator); };
        }

        public event PartSelectionChangedEventHandler SelectionChanged;
        internal event EventHandler ActiveEditorChanged;

        public IntPtr Handle { get { return window.Handle; } }
        public IWin32Window Workbench { get { return window; } }
        public IWorkbenchPart ActivePart { get { return activePart; } }
        public IEditor[] Editors { get { return editors.ToArray(); } }
        public IEditor ActiveEditor { get { return activeEditor; } }
        internal View[] Views { get { return views.ToArray(); } }
        internal ResourceNavigator Navigator { get; private set; }
        /// <summary>The input of the editor whose Init runs now (it may open its file meanwhile).</summary>
        internal IEditorInput Initializing { get; private set; }

        public ISelection GetCurrentSelection() { return selection; }

        public IEditor GetEditor(IEditorInput input)
        {
            return input == null ? null : editors.FirstOrDefault(e => input.Equals(e.EditorInput) || (e.EditorInput != null && e.EditorInput.Equals(input)));
        }

        /// <summary>Activates the editor open on the input, else makes the registered editor, calls
        /// Init (an OperationCanceledException there means "nothing to keep": null is returned) and
        /// InitializeUIComponents, and shows its control in a tab (an editor without a control is
        /// kept hidden).</summary>
        public IEditor OpenEditor(IEditorInput input, string editorId)
        {
            IEditor existing = GetEditor(input);
            if (existing != null)
            {
                if (!existing.EditorSite.Hidden)
                    Activate(existing);
                return existing;
            }
            EditorDescriptor descriptor = window.EditorRegistry.Find(editorId);
            if (descriptor == null)
                throw new CoreException(new Status(StatusSeverities.Error, GUIPlugin.Identifier, 0, "No editor is registered with the id " + editorId, null));
            var editor = (Editor)Activator.CreateInstance(descriptor.Type, true);
            var site = new PartSite(this, editor);
            try
            {
                Initializing = input;
                editor.Init(site, input);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            finally
            {
                Initializing = null;
            }
            editor.InitializeUIComponents();
            editors.Add(editor);
            Control control = editor.Control;
            if (control == null)
                site.Hidden = true;
            else
            {
                var page = new TabPage(editor.Title ?? input.Name) { Tag = editor, ToolTipText = input.ToolTip };
                control.Dock = DockStyle.Fill;
                page.Controls.Add(control);
                editor.PropertyChanged += (s, e) => { if (e.Name == "Title") page.Text = editor.Title; };
                EditorTabs.TabPages.Add(page);
            }
            var provider = editor as IContentProvider;
            if (provider != null && Navigator != null && Navigator.Viewer != null)
                provider.InputChanged(Navigator.Viewer, null, input.Storage);
            if (control != null)
                Activate(editor);
            return editor;
        }

        /// <summary>Saves a dirty editor; asked first if prompt, and "No" gives false.</summary>
        public bool SaveEditor(IEditor editor, bool prompt)
        {
            if (editor == null || !editor.IsDirty)
                return true;
            if (prompt && WorkbenchWindow.Confirm("Save the changes to " + editor.Title + "?", "Save", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return false;
            using (new Util.WaitOperation())
                editor.DoSave(new NullProgressMonitor());
            return true;
        }

        /// <summary>Closes the editor; if save, a dirty editor is offered to be saved first (Cancel keeps it open).</summary>
        public bool CloseEditor(IEditor editor, bool save)
        {
            if (editor == null || !editors.Contains(editor))
                return false;
            if (save && editor.IsDirty)
            {
                DialogResult answer = WorkbenchWindow.Confirm("Save the changes to " + editor.Title + "?", "Close", MessageBoxButtons.YesNoCancel);
                if (answer == DialogResult.Cancel)
                    return false;
                if (answer == DialogResult.Yes)
                    editor.DoSave(new NullProgressMonitor());
            }
            editors.Remove(editor);
            TabPage page = EditorTabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == editor);
            if (page != null)
                RemovePage(EditorTabs, page);
            var provider = editor as IContentProvider;
            if (provider != null && Navigator != null && Navigator.Viewer != null && editor.EditorInput != null)
                provider.InputChanged(Navigator.Viewer, editor.EditorInput.Storage, null);
            ((Editor)editor).Dispose();
            if (activePart == editor)
            {
                activePart = null;
                SetActivePart(Navigator);
            }
            if (activeEditor == editor)
            {
                activeEditor = EditorTabs.SelectedTab == null ? null : EditorTabs.SelectedTab.Tag as IEditor;
                FireActiveEditorChanged();
            }
            return true;
        }

        public View GetView(string viewId) { return Navigator != null && Navigator.Identifier == viewId ? Navigator : views.FirstOrDefault(v => v.Identifier == viewId); }

        /// <summary>Activates the shown view, else makes the registered view, gives it its saved
        /// memento, adds its registered view actions and shows it in a tab with its tool bar and menu.</summary>
        public View ShowView(string viewId)
        {
            View view = GetView(viewId);
            if (view == null)
            {
                ViewEntry entry = WorkbenchRegistry.Views.FirstOrDefault(v => v.Id == viewId);
                if (entry == null)
                    return null;
                view = (View)Activator.CreateInstance(entry.Type, true);
                view.Identifier = viewId;
                view.Label = entry.Label;
                var site = new PartSite(this, view);
                view.Init(site, window.LoadMemento(viewId));
                view.InitializeUIComponents();
                foreach (ViewActionEntry a in WorkbenchRegistry.ViewActions.Where(a => a.ViewId == viewId))
                    site.AddViewAction(a);
                views.Add(view);
                ViewTabs.TabPages.Add(CreateViewPage(view, site));
                window.ShowViewArea(true);
            }
            Activate(view);
            return view;
        }

        internal void CloseView(View view)
        {
            window.SaveMemento(view);
            views.Remove(view);
            TabPage page = ViewTabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == view);
            if (page != null)
                RemovePage(ViewTabs, page);
            view.Dispose();
            if (activePart == view)
                activePart = null;
            window.ShowViewArea(views.Count > 0);
        }

        /// <summary>Puts the navigator in its panel.</summary>
        internal void AddNavigator(ResourceNavigator navigator)
        {
            Navigator = navigator;
            navigator.Identifier = ResourceNavigator.ViewIdentifier;
            navigator.Init(new PartSite(this, navigator), window.LoadMemento(navigator.Identifier));
            navigator.InitializeUIComponents();
            navigator.Control.Dock = DockStyle.Fill;
            NavigatorPanel.Controls.Add(navigator.Control);
            navigator.Control.MouseDown += delegate { SetActivePart(navigator); };
            NavigatorPanel.Controls.Add(new Label { Text = "Navigator", Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft });
            SetActivePart(navigator);
        }

        /// <summary>Brings the part's tab to the front and makes it the active part.</summary>
        internal void Activate(IWorkbenchPart part)
        {
            TabControl tabs = part is IEditor ? EditorTabs : part is View && part != Navigator ? ViewTabs : null;
            TabPage page = tabs == null ? null : tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == part);
            if (page != null && tabs.SelectedTab != page)
                tabs.SelectedTab = page;
            SetActivePart(part);
        }

        internal void SetActivePart(IWorkbenchPart part)
        {
            if (part == null || part == activePart)
                return;
            activePart = part;
            if (part is IEditor && activeEditor != part)
            {
                activeEditor = (IEditor)part;
                FireActiveEditorChanged();
            }
            WorkbenchWindow.Guarded(part.Activate);
            ISelectionProvider provider = part.Site == null ? null : part.Site.SelectionProvider;
            if (provider != null)
                FireSelectionChanged(part, provider.Selection);
        }

        internal void FireSelectionChanged(IWorkbenchPart part, ISelection newSelection)
        {
            selection = newSelection ?? StructuredSelection.Empty;
            if (SelectionChanged != null)
                SelectionChanged(part, new PartSelectionChangedEventArgs(selection));
        }

        private void FireActiveEditorChanged()
        {
            if (ActiveEditorChanged != null)
                ActiveEditorChanged(this, EventArgs.Empty);
        }

        /// <summary>Takes the page's controls off while the page is still there (when the focus leaves a removed
        /// last page, Mono's TabControl reads its selected tab past the end), shows the page that took the selected
        /// place (Mono keeps the index and does not show it), then disposes page and controls.</summary>
        private static void RemovePage(TabControl tabs, TabPage page)
        {
            Control[] controls = page.Controls.Cast<Control>().ToArray();
            page.Controls.Clear();
            tabs.TabPages.Remove(page);
            if (tabs.SelectedIndex >= 0 && tabs.SelectedIndex < tabs.TabCount)
                tabs.SelectedTab.Show();
            page.Dispose();
            Array.ForEach(controls, c => c.Dispose());
        }

        private void PartOf(TabControl tabs)
        {
            var part = tabs.SelectedIndex < 0 || tabs.SelectedIndex >= tabs.TabCount ? null : tabs.SelectedTab.Tag as IWorkbenchPart;
            if (part != null)
                SetActivePart(part);
        }

        private TabPage CreateViewPage(View view, PartSite site)
        {
            var page = new TabPage(view.Label) { Tag = view };
            var strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
            strip.Items.AddRange(site.Bars.ToolBarManager.CreateItems(true).ToArray());
            var menuButton = new ToolStripDropDownButton("Menu") { Alignment = ToolStripItemAlignment.Right };
            menuButton.DropDownItems.Add("(empty)");
            menuButton.DropDownOpening += delegate
            {
                var menu = (MenuManager)site.Bars.MenuManager;
                menu.FireAboutToShow();
                List<ToolStripItem> items = menu.CreateItems(false);
                if (items.Count == 0)
                    items.Add(new ToolStripMenuItem("(empty)") { Enabled = false });
                ContributionManager.Fill(menuButton.DropDownItems, items);
            };
            var close = new ToolStripButton("Close") { Alignment = ToolStripItemAlignment.Right, ToolTipText = "Close the view" };
            close.Click += delegate { CloseView(view); };
            strip.Items.Add(close);
            strip.Items.Add(menuButton);
            if (view.Control != null)
            {
                view.Control.Dock = DockStyle.Fill;
                page.Controls.Add(view.Control);
            }
            page.Controls.Add(strip);
            return page;
        }
    }

    /// <summary>The site of an editor or a view: its action bars, its selection provider (whose
    /// changes become the workbench selection while the part is active) and its context menus.</summary>
    internal class PartSite : IViewSite, IEditorSite
    {
        private readonly CommonLayout layout;
        private readonly IWorkbenchPart part;
        private readonly List<KeyValuePair<IActionDelegate, IAction>> viewActions = new List<KeyValuePair<IActionDelegate, IAction>>();
        private ISelectionProvider selectionProvider;

        public PartSite(CommonLayout layout, IWorkbenchPart part)
        {
            this.layout = layout;
            this.part = part;
            Bars = new ActionBars();
        }

        internal ActionBars Bars { get; private set; }
        public IActionBars ActionBars { get { return Bars; } }
        public bool Hidden { get; internal set; }
        public IWorkbenchLayout WorkbenchLayout { get { return layout; } }

        public ISelectionProvider SelectionProvider
        {
            get { return selectionProvider; }
            set
            {
                if (selectionProvider != null)
                    selectionProvider.SelectionChanged -= Provider_SelectionChanged;
                selectionProvider = value;
                if (selectionProvider != null)
                    selectionProvider.SelectionChanged += Provider_SelectionChanged;
            }
        }

        /// <summary>Each time the menu opens it is rebuilt: groups New, Edit and Additions, the
        /// navigator's own items, then what the registered object contributions and contributors
        /// give for the provider's selection.</summary>
        public void RegisterContextMenu(MenuManager menu, ISelectionProvider provider)
        {
            menu.AboutToShow += (sender, m) =>
            {
                menu.Clear();
                menu.Add(new GroupMarkerItem("New", true));
                menu.Add(new GroupMarkerItem("Edit", true));
                menu.Add(new GroupMarkerItem("Additions", true));
                var navigator = part as ResourceNavigator;
                if (navigator != null)
                    navigator.AddStandardItems(menu);
                ObjectActionContributorManager.Manager.Contribute(part, menu, provider == null ? null : provider.Selection);
            };
        }

        internal void AddViewAction(ViewActionEntry entry)
        {
            var actionDelegate = (ViewActionDelegate)Activator.CreateInstance(entry.Type, true);
            actionDelegate.View = part as View;
            var action = new DelegateAction(actionDelegate, entry.Id, entry.Label, entry.Icon, entry.PluginId) { EnabledBy = entry.EnabledBy };
            actionDelegate.SelectionChanged(action, selectionProvider == null ? StructuredSelection.Empty : selectionProvider.Selection);
            action.Enable(selectionProvider == null ? StructuredSelection.Empty : selectionProvider.Selection);
            viewActions.Add(new KeyValuePair<IActionDelegate, IAction>(actionDelegate, action));
            if (entry.MenuGroup != null)
                Bars.MenuManager.AppendToGroup(entry.MenuGroup, new ActionItem(action));
            if (entry.ToolbarGroup != null)
                Bars.ToolBarManager.AppendToGroup(entry.ToolbarGroup, new ActionItem(action));
        }

        private void Provider_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            foreach (var a in viewActions)
            {
                a.Key.SelectionChanged(a.Value, args.Selection);
                ((DelegateAction)a.Value).Enable(args.Selection);
            }
            if (layout.ActivePart == part)
                layout.FireSelectionChanged(part, args.Selection);
        }
    }
}
