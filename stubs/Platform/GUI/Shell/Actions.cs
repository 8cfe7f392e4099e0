// Stand-in for the workbench host: IXTADOR.AM.GUI.Actions (actions, contribution items, menu and
// toolbar managers rendered as WinForms menus and tool strips, action bars, action delegates,
// object action contributors), IXTADOR.AM.GUI.Internal (the contributor manager, which also fills
// context menus from the registered object contributions) and IXTADOR.AM.GUI.Internal.Actions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Actions
{
    public enum ActionStyles { Push }

    public interface IAction
    {
        string Identifier { get; }
        string Text { get; }
        string Description { get; }
        ImageDescriptor Icon { get; }
        Keys Accelerator { get; }
        bool Enabled { get; set; }
        bool Visible { get; }
        void Run();
    }

    public class Action : IAction
    {
        private string text, description;
        private bool enabled = true, visible = true;
        private ImageDescriptor icon;

        public string Identifier { get; set; }
        public string Text { get { return text; } set { text = value; OnChanged(); } }
        public string Description { get { return description; } set { description = value; OnChanged(); } }
        public ImageDescriptor Icon { get { return icon; } set { icon = value; OnChanged(); } }
        public Keys Accelerator { get; set; }
        public ActionStyles Style { get; set; }
        public bool Enabled { get { return enabled; } set { if (enabled != value) { enabled = value; OnChanged(); } } }
        public bool Visible { get { return visible; } set { if (visible != value) { visible = value; OnChanged(); } } }

        public virtual void Run() { }

        /// <summary>"Ctrl+Shift+C", "Del", "F2"... into Keys; Keys.None for null or unknown text.</summary>
        public static Keys ParseAccelerator(string text)
        {
            Keys keys = Keys.None;
            if (string.IsNullOrEmpty(text))
                return keys;
            foreach (string raw in text.Split('+'))
            {
                string part = raw.Trim();
                switch (part.ToLowerInvariant())
                {
                    case "ctrl": case "control": keys |= Keys.Control; continue;
                    case "shift": keys |= Keys.Shift; continue;
                    case "alt": keys |= Keys.Alt; continue;
                    case "del": keys |= Keys.Delete; continue;
                    case "ins": keys |= Keys.Insert; continue;
                    case "esc": keys |= Keys.Escape; continue;
                }
                Keys key;
                if (part.Length == 1 && char.IsDigit(part[0]))
                    keys |= Keys.D0 + (part[0] - '0');
                else if (Enum.TryParse(part, true, out key))
                    keys |= key;
                else
                    return Keys.None;
            }
            return keys;
        }

        internal event EventHandler Changed;
        private void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
    }

    public interface IContributionItem
    {
        string Identifier { get; }
    }

    public interface IContributionManager
    {
        IContributionItem[] Items { get; }
    }

    public class ActionItem : IContributionItem
    {
        public ActionItem(IAction action) { WrappedAction = action; }
        public IAction WrappedAction { get; private set; }
        public string Identifier { get { return WrappedAction == null ? null : WrappedAction.Identifier; } }
    }

    public class SeparatorItem : IContributionItem
    {
        public string Identifier { get { return null; } }
    }

    /// <summary>Marks the start of a named group; a visible marker shows as a separator.</summary>
    public class GroupMarkerItem : IContributionItem
    {
        public GroupMarkerItem(string groupName, bool visible) { Identifier = groupName; Visible = visible; }
        public string Identifier { get; private set; }
        internal bool Visible { get; private set; }
    }

    public delegate void MenuAboutToShowHandler(object sender, IMenuManager menu);

    public interface IMenuManager : IContributionManager, IContributionItem
    {
        void Add(IContributionItem item);
        IContributionItem Find(string id);
        IMenuManager FindMenuUsingPath(string path);
        void AppendToGroup(string groupName, IContributionItem item);
        void PrependToGroup(string groupName, IContributionItem item);
        event MenuAboutToShowHandler AboutToShow;
    }

    /// <summary>An ordered list of contribution items with named groups.</summary>
    public abstract class ContributionManager : IContributionManager
    {
        private readonly List<IContributionItem> items = new List<IContributionItem>();

        public IContributionItem[] Items { get { return items.ToArray(); } }

        public void Add(IContributionItem item) { items.Add(item); }

        public IContributionItem Find(string id) { return id == null ? null : items.FirstOrDefault(i => i.Identifier == id); }

        public void Clear() { items.Clear(); }

        public void InsertBefore(string id, IContributionItem item)
        {
            int index = items.FindIndex(i => i.Identifier == id);
            items.Insert(index < 0 ? items.Count : index, item);
        }

        /// <summary>Adds the item at the end of the group (before the next group marker); at the end
        /// of the list if there is no such group.</summary>
        public void AppendToGroup(string groupName, IContributionItem item)
        {
            int marker = items.FindIndex(i => i is GroupMarkerItem && i.Identifier == groupName);
            if (marker < 0)
            {
                items.Add(item);
                return;
            }
            int next = items.FindIndex(marker + 1, i => i is GroupMarkerItem);
            items.Insert(next < 0 ? items.Count : next, item);
        }

        public void PrependToGroup(string groupName, IContributionItem item)
        {
            int marker = items.FindIndex(i => i is GroupMarkerItem && i.Identifier == groupName);
            items.Insert(marker < 0 ? items.Count : marker + 1, item);
        }

        /// <summary>The WinForms items of the contributions: actions, separators (visible group
        /// markers), sub-menus; no leading, trailing or doubled separators.</summary>
        internal List<ToolStripItem> CreateItems(bool toolbar)
        {
            var result = new List<ToolStripItem>();
            foreach (IContributionItem item in items)
            {
                ToolStripItem created = null;
                if (item is SeparatorItem || (item is GroupMarkerItem && ((GroupMarkerItem)item).Visible))
                    created = new ToolStripSeparator();
                else if (item is ActionItem && ((ActionItem)item).WrappedAction != null)
                    created = Bind(((ActionItem)item).WrappedAction, toolbar);
                else if (item is MenuManager)
                    created = ((MenuManager)item).CreateMenuItem();
                if (created == null || (created is ToolStripSeparator && (result.Count == 0 || result[result.Count - 1] is ToolStripSeparator)))
                    continue;
                result.Add(created);
            }
            while (result.Count > 0 && result[result.Count - 1] is ToolStripSeparator)
                result.RemoveAt(result.Count - 1);
            return result;
        }

        internal static void Fill(ToolStripItemCollection target, List<ToolStripItem> created)
        {
            foreach (ToolStripItem old in target.Cast<ToolStripItem>().ToArray())
            {
                target.Remove(old);
                old.Dispose();
            }
            target.AddRange(created.ToArray());
        }

        /// <summary>A menu item or tool button that runs the action and follows its state.</summary>
        internal static ToolStripItem Bind(IAction action, bool toolbar)
        {
            ToolStripItem item = toolbar ? (ToolStripItem)new ToolStripButton() : new ToolStripMenuItem();
            System.Action update = () =>
            {
                item.Text = action.Text ?? action.Identifier;
                item.ToolTipText = action.Description ?? action.Text;
                item.Enabled = action.Enabled;
                item.Available = action.Visible;
            };
            update();
            if (action.Icon != null && action.Icon != ImageDescriptor.Empty)
                item.Image = action.Icon.CreateImage(false);
            if (toolbar)
                item.DisplayStyle = ToolStripItemDisplayStyle.Text;
            else if (action.Accelerator != Keys.None)
                ((ToolStripMenuItem)item).ShortcutKeyDisplayString = new KeysConverter().ConvertToString(action.Accelerator);
            item.Click += delegate { if (action.Enabled) WorkbenchWindow.Guarded(action.Run); };
            var observable = action as Action;
            if (observable != null)
            {
                EventHandler handler = delegate { update(); };
                observable.Changed += handler;
                item.Disposed += delegate { observable.Changed -= handler; };
            }
            return item;
        }
    }

    /// <summary>A menu (the view menu, a context menu or a sub-menu). AboutToShow runs each time it
    /// opens, then its items are shown.</summary>
    public class MenuManager : ContributionManager, IMenuManager
    {
        public MenuManager() { }
        public MenuManager(string id, string label) { Identifier = id; Label = label; }

        public string Identifier { get; private set; }
        internal string Label { get; set; }

        public event MenuAboutToShowHandler AboutToShow;

        protected virtual void OnAboutToShow(IMenuManager menu)
        {
            if (AboutToShow != null)
                AboutToShow(this, menu);
        }

        internal void FireAboutToShow() { OnAboutToShow(this); }

        public IMenuManager FindMenuUsingPath(string path)
        {
            IMenuManager menu = this;
            foreach (string id in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                menu = menu.Items.OfType<IMenuManager>().FirstOrDefault(m => m.Identifier == id);
                if (menu == null)
                    return null;
            }
            return menu;
        }

        public ContextMenuStrip CreateContextMenu()
        {
            var strip = new ContextMenuStrip();
            strip.Opening += (s, e) =>
            {
                FireAboutToShow();
                Fill(strip.Items, CreateItems(false));
                e.Cancel = strip.Items.Count == 0;
            };
            return strip;
        }

        internal ToolStripMenuItem CreateMenuItem()
        {
            var item = new ToolStripMenuItem(Label ?? Identifier);
            item.DropDownItems.Add(new ToolStripMenuItem("(empty)") { Enabled = false });
            item.DropDownOpening += delegate
            {
                FireAboutToShow();
                List<ToolStripItem> created = CreateItems(false);
                if (created.Count == 0)
                    created.Add(new ToolStripMenuItem("(empty)") { Enabled = false });
                Fill(item.DropDownItems, created);
            };
            return item;
        }
    }

    public class ToolBarManager : ContributionManager { }

    public interface IActionBars
    {
        IMenuManager MenuManager { get; }
        ToolBarManager ToolBarManager { get; }
        void SetGlobalActionHandler(string actionId, IAction handler);
    }

    /// <summary>What the host calls on the delegate behind a contributed action.</summary>
    public interface IActionDelegate
    {
        void SelectionChanged(IAction action, ISelection selection);
        void Run(IAction action);
    }

    /// <summary>An action contributed to the context menu of objects of a type.</summary>
    public abstract class ObjectActionDelegate : IActionDelegate
    {
        public ISelection Selection { get; private set; }
        public IWorkbenchPart Part { get; internal set; }
        public virtual void SelectionChanged(IAction action, ISelection selection) { Selection = selection; }
        public abstract void Run(IAction action);
    }

    /// <summary>An action contributed to a view's tool bar or menu.</summary>
    public abstract class ViewActionDelegate : IActionDelegate
    {
        public ISelection Selection { get; private set; }
        public View View { get; internal set; }
        public virtual void SelectionChanged(IAction action, ISelection selection) { Selection = selection; }
        public abstract void Run(IAction action);
    }

    /// <summary>An action of the workbench's Actions menu; the host tells it every workbench
    /// selection change and runs it when chosen.</summary>
    public abstract class WorkbenchActionDelegate : IActionDelegate
    {
        public ISelection Selection { get; private set; }
        public IWorkbenchLayout WorkbenchLayout { get { return GUIPlugin.Workbench.WorkbenchLayout; } }
        public virtual void SelectionChanged(IAction action, ISelection selection) { Selection = selection; }
        public abstract void Run(IAction action);
    }

    public interface IObjectActionContributor
    {
        bool ContributeObjectActions(IWorkbenchPart part, IMenuManager menu, ISelection selection, ArrayList actionIdOverrides);
        void ContributeObjectActionIdOverrides(ArrayList actionIdOverrides);
        bool IsApplicableTo(object obj);
        bool ContributeObjectMenus(IMenuManager menu, ISelection selection);
    }

    /// <summary>The action the host makes for a registered delegate (id, label, icon from the registry).</summary>
    internal class DelegateAction : Action
    {
        public DelegateAction(IActionDelegate actionDelegate, string id, string label, string icon, string pluginId)
        {
            Delegate = actionDelegate;
            Identifier = id;
            Text = label;
            if (!string.IsNullOrEmpty(icon))
                Icon = ImageDescriptor.FromXmlAttribute(pluginId, icon);
        }

        public IActionDelegate Delegate { get; private set; }
        public override void Run() { Delegate.Run(this); }

        /// <summary>The adapter property that enables the action (manifest: enabledBy), or null.</summary>
        internal System.Reflection.PropertyInfo EnabledBy { get; set; }

        /// <summary>With EnabledBy, the action is enabled when the first selected element's adapter says so.</summary>
        internal void Enable(ISelection selection)
        {
            if (EnabledBy == null)
                return;
            var structured = selection as IStructuredSelection;
            object first = structured == null ? null : structured.FirstElement;
            object adapter = first == null ? null : Platform.AdapterManager.GetAdapter(first, EnabledBy.DeclaringType);
            Enabled = adapter != null && (bool)EnabledBy.GetValue(adapter, null);
        }
    }

    /// <summary>An action of the host's own menus that runs a callback.</summary>
    internal class CallbackAction : Action
    {
        private readonly System.Action run;
        public CallbackAction(string id, string text, System.Action run) { Identifier = id; Text = text; this.run = run; }
        public override void Run() { run(); }
    }

    /// <summary>Action bars of a part: its view menu, its tool bar and its global action handlers
    /// (cut, copy, paste, delete, undo, redo... that the Edit menu runs while the part is active).</summary>
    internal class ActionBars : IActionBars
    {
        private readonly Dictionary<string, IAction> handlers = new Dictionary<string, IAction>();

        public ActionBars() { MenuManager = new MenuManager(); ToolBarManager = new ToolBarManager(); }

        public IMenuManager MenuManager { get; private set; }
        public ToolBarManager ToolBarManager { get; private set; }
        public void SetGlobalActionHandler(string actionId, IAction handler) { handlers[actionId] = handler; }

        public IAction GetGlobalActionHandler(string actionId)
        {
            IAction handler;
            return handlers.TryGetValue(actionId, out handler) ? handler : null;
        }
    }
}

namespace IXTADOR.AM.GUI.Internal
{
    using IXTADOR.AM.GUI.Actions;

    /// <summary>Object action contributors by target type full name; also fills a context menu with
    /// the registered object contributions and the contributors that apply to the selection.</summary>
    public class ObjectActionContributorManager
    {
        public static readonly ObjectActionContributorManager Manager = new ObjectActionContributorManager();
        private readonly List<KeyValuePair<string, IObjectActionContributor>> contributors = new List<KeyValuePair<string, IObjectActionContributor>>();

        public void RegisterContributor(IObjectActionContributor contributor, string targetTypeFullName)
        {
            contributors.Add(new KeyValuePair<string, IObjectActionContributor>(targetTypeFullName, contributor));
        }

        /// <summary>True if the object's class, a base class or an interface has this full name.</summary>
        internal static bool IsOfType(object obj, string typeFullName)
        {
            if (obj == null || typeFullName == null)
                return false;
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
                if (t.FullName == typeFullName)
                    return true;
            return obj.GetType().GetInterfaces().Any(i => i.FullName == typeFullName);
        }

        internal static bool Applies(object obj, string typeFullName, string extension)
        {
            if (!IsOfType(obj, typeFullName))
                return false;
            if (string.IsNullOrEmpty(extension))
                return true;
            var file = obj as IFile;
            return file != null && string.Equals((file.FileExtension ?? "").TrimStart('.'), extension.TrimStart('.'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Adds to the menu what applies to the selection's first element.</summary>
        internal void Contribute(IWorkbenchPart part, MenuManager menu, ISelection selection)
        {
            var structured = selection as IStructuredSelection;
            object element = structured == null || structured.IsEmpty ? null : structured.FirstElement;
            if (element == null)
                return;
            var applicable = contributors.Where(c => IsOfType(element, c.Key) && c.Value.IsApplicableTo(element)).Select(c => c.Value).Distinct().ToList();
            var overrides = new ArrayList();
            foreach (IObjectActionContributor c in applicable)
                c.ContributeObjectActionIdOverrides(overrides);

            foreach (ObjectMenuEntry m in WorkbenchRegistry.ObjectMenus.Where(m => Applies(element, m.TargetType, m.Extension)))
            {
                var sub = (MenuManager)EnsureMenu(menu, m.Path);
                sub.Label = m.Label;
            }
            foreach (ObjectContributionEntry c in WorkbenchRegistry.ObjectContributions.Where(c => Applies(element, c.TargetType, c.Extension)))
            {
                if (c.Id != null && overrides.Contains(c.Id))
                    continue;
                var actionDelegate = (ObjectActionDelegate)Activator.CreateInstance(c.Type, true);
                actionDelegate.Part = part;
                var action = new DelegateAction(actionDelegate, c.Id, c.Label, c.Icon, c.PluginId);
                actionDelegate.SelectionChanged(action, selection);
                string path = c.MenuPath ?? "";
                int slash = path.LastIndexOf('/');
                IMenuManager target = slash < 0 ? menu : EnsureMenu(menu, path.Substring(0, slash));
                target.AppendToGroup(path.Substring(slash + 1), new ActionItem(action));
            }
            foreach (IObjectActionContributor c in applicable)
            {
                c.ContributeObjectActions(part, menu, selection, overrides);
                c.ContributeObjectMenus(menu, selection);
            }
        }

        /// <summary>The sub-menu at the path of ids, made (labelled by its id) where missing.</summary>
        private static IMenuManager EnsureMenu(MenuManager menu, string path)
        {
            IMenuManager current = menu;
            foreach (string id in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                IMenuManager next = current.FindMenuUsingPath(id);
                if (next == null)
                {
                    next = new MenuManager(id, id);
                    current.AppendToGroup("Additions", next);
                }
                current = next;
            }
            return current;
        }
    }
}

namespace IXTADOR.AM.GUI.Internal.Actions
{
    using IXTADOR.AM.GUI.Actions;

    /// <summary>An action that follows the active editor: UpdateState runs whenever it changes.</summary>
    public abstract class ActiveEditorAction : Action
    {
        private readonly IWorkbench workbench;

        protected ActiveEditorAction(IWorkbench workbench)
        {
            this.workbench = workbench;
            workbench.WorkbenchLayout.ActiveEditorChanged += delegate { UpdateState(); };
        }

        public IEditor ActiveEditor { get { return workbench.WorkbenchLayout.ActiveEditor; } }

        protected virtual void UpdateState() { }
    }
}
