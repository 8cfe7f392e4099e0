using System;
using System.Windows.Forms;

using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Images;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Preferences;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.Util;


namespace IXTADOR.AM.GUI.Documentation.Gallery
{
    /// <summary>
    /// <para>
    /// View for shared documentation items.
    /// </para>
    /// <para>
    /// This view is identical in structure to other views (see <see cref="View"/>).
    /// Implementation of the basic structure mode including sorting etc.
    /// is located in the <see cref="GalleryViewControl">view control</see>.
    /// </para>
    /// <para>
    /// It is also mostly identical to the <see cref="DocumentationView">
    /// Structured Document view</see> with a few notable exceptions.
    /// This view does not implement the <see cref="ISelectionChange">
    /// ISelectionChangedListener interface</see>. Additionally,
    /// the nodes inside of this view refer to separate workspaces other
    /// than the navigator view.
    /// </para>
    /// </summary>
    /// <remarks>
    /// Its functionality includes:
    /// <list type="bullet">
    /// <item><description>Manage shared documentation items (gallery).
    /// </description></item>
    /// <item><description>This view contains several action instances
    /// ({<see cref="GalleryViewActions.NewDoclet"/>, <see cref="GalleryViewActions.NewMappingFile"/>,
    /// <see cref="GalleryViewActions.NewSectionTemplate"/>,
    /// <see cref="GalleryViewActions.NewExportTemplate"/>, <see cref="GalleryViewActions.NewMapping"/>,
    /// <see cref="GalleryViewActions.AddExistingMapping"/>, <see cref="GalleryViewActions.PasteActionHandler"/>,
    /// <see cref="GalleryViewActions.CopyActionHandler"/> and <see cref="GalleryViewActions.CutActionHandler"/>})
    /// which are added to the corresponding <see cref="IActionBars"/>.</description></item>
    /// <item><description>Serves as a window into the gallery.</description></item>
    /// <item><description>Adding and removing items sharing the same workspace. </description></item>
    /// <item><description> Opening editors on and maintains view actions dependent on selected
    /// documentation items.</description></item>
    /// </list>
    /// </remarks>
    public class GalleryView : View
    {
        /// <summary>
        /// <para>
        /// Unique identifier to connect this view specification with views
        /// in the view registry. 
        /// </para>
        /// <para>
        /// This constant is used to identify the <see cref="IViewDescriptor">view
        /// instance</see>.
        /// </para>
        /// </summary>
        public static string Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.GalleryView";

        /// <summary>
        /// The view control.
        /// </summary>
        private readonly GalleryViewControl control;

        /// <summary>
        /// The list of all the actions defined in this view.
        /// </summary>
        private readonly System.Collections.Generic.List<GalleryViewActions.GalleryViewActionBase> viewActions;

        /// <summary>
        /// Is there an error with accessing the gallery root.
        /// </summary>
        private bool inError;

        /// <summary>
        /// This dictionary holds links from the actions to the group, were the action
        /// is added to. This information is later benefitial when adding the actions
        /// to the context menue of the widget.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<GalleryViewActions.GalleryViewActionBase, string> groupActions =
                new System.Collections.Generic.Dictionary<GalleryViewActions.GalleryViewActionBase, string>();

        /// <summary>
        /// Constructs a new gallery view.
        /// </summary>
        public GalleryView()
            : base()
        {
            this.control = new GalleryViewControl();
            this.viewActions = new System.Collections.Generic.List<GalleryViewActions.GalleryViewActionBase>();
        }

        /// <inheritdoc cref="IViewPart.Init(IViewSite)" />
        public override void Init(IViewSite viewSite)
        {
            base.Init(viewSite);

            TreeViewer viewer = this.control.Viewer;

            viewer.Open += this.Viewer_Open;
            viewer.SelectionChanged += this.viewer_SelectionChanged;
            // The singleton gallery root is the tree's input, so these nodes belong to the
            // gallery, not to the navigator workspace.
            viewer.Input = GalleryRoot.Instance;

            ((IWorkbenchPartSite)viewSite).SelectionProvider = viewer;

            // The error state is only computed here; it is shown the first time Activate runs.
            this.inError = !GalleryRoot.Instance.ExistsOnDisk;

            // Both handlers update inError when the root moves or reloads, so the error message
            // and the menu enablement match the disk state.
            GalleryRoot.Instance.RootLocationChanged +=
                    new EventHandler<GalleryRootLocationChangedEventArgs>(this.Instance_RootLocationChanged);
            GalleryRoot.Instance.RootReloaded +=
                    new EventHandler(this.Instance_RootReloaded);
        }

        /// <summary>
        /// Handle selection changed in control.  Update sensitivity of workbench actions.
        /// May be called by control.
        /// </summary>
        /// <param name="sender">Widget emitting the selection changed event.</param>
        /// <param name="args">Event arguments, contains the new selection.</param>
        void viewer_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            IStructuredSelection structuredSelection = args.Selection as IStructuredSelection;

            // return  when empty
            if (structuredSelection == null)
            {
                // A non-structured selection leaves every action in its previous state.
                return; // break operation
            }

            // Enable/disable actions.
            foreach (GalleryViewActions.GalleryViewActionBase action in this.viewActions)
            {
                action.UpdateState(structuredSelection);
            }
        }

        /// <summary>
        /// Handles open event on content view element.
        /// </summary>
        /// <param name="source">Sender of open event.</param>
        /// <param name="args">Event arguments, contain the open selection.</param>
        /// <remarks>
        ///<p>
        /// Open editors are opened on single selected element only, using the
        /// default editor registered for the type of the element.
        /// </p>
        /// </remarks>
        void Viewer_Open(object source, OpenEventArgs args)
        {
            // Determine the selection.
            IStructuredSelection selection = args.Selection as IStructuredSelection;
            if (selection != null && !selection.IsEmpty) // selection not null and not empty
            {
                // Determine the selected object.
                object selectedElement = selection.FirstElement;
                if (selectedElement != null) // selected element not null
                {
                    // If there is a default editor, open it on the selected element.
                    IEditorDescriptor editor;
                    // Shows a wait cursor while the editor is looked up and opened.
                    using (new WaitOperation())
                    {
                        // The editor is looked up by the element's runtime type name. With no
                        // registration for that type, nothing opens.
                        editor = GUIPlugin.Workbench.EditorRegistry.GetDefaultEditor(
                                 selectedElement.GetType().FullName);
                        if (editor != null)
                        {
                            GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(
                                     new ObjectEditorInput(selectedElement), editor.Identifier);
                        }
                    }
                } // selection not null and not empty
            }
        }

        /// <inheritdoc cref="IViewPart.InitializeUIComponents()" />
        /// <remarks>
        /// <para>
        /// Initialize all actions within this view
        /// as well as their keybindings and the context menu.
        /// To those actions respond to a selection change all added
        /// items are put into viewActions.
        /// </para>
        /// </remarks>
        public override void InitializeUIComponents()
        {
            base.InitializeUIComponents();

            // Create context menu.
            MenuManager contextMenu = new MenuManager();
            // The same MenuManager is registered with the site so that other contributions can add
            // to this context menu.
            this.control.Viewer.Control.ContextMenuStrip = contextMenu.CreateContextMenu();

            ((IWorkbenchPartSite)this.ViewSite).RegisterContextMenu(
                    contextMenu, this.control.Viewer);

            contextMenu.AboutToShow +=
                    new MenuAboutToShowHandler(this.ContextMenu_AboutToShow);

            // add group "New", so we can add our new actions to it:
            this.ViewSite.ActionBars.MenuManager.Add(new GroupMarkerItem("New", true));
            // The "Edit" group is added after "New" in the view menu, so new-item actions come
            // first.
            this.ViewSite.ActionBars.MenuManager.Add(new GroupMarkerItem("Edit", true));

            // InsertBefore expects an "Edit" marker in the toolbar; "New" is placed ahead of it.
            this.ViewSite.ActionBars.ToolBarManager.Add(new GroupMarkerItem("Edit", true));
            this.ViewSite.ActionBars.ToolBarManager.InsertBefore(
                    "Edit", new GroupMarkerItem("New", true));

            // setup actions:
            IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.GalleryViewActionBase action;

            // Every action follows the same three steps. It goes into viewActions so its state can
            // be updated, into the toolbar and menu groups, and into groupActions so the context
            // menu can find its group.
            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewDoclet(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.ToolBarManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the toolbar
            this.ViewSite.ActionBars.MenuManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "New"; // remember group

            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewMappingFile(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.ToolBarManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the toolbar
            this.ViewSite.ActionBars.MenuManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "New"; // remember group

            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewSectionTemplate(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.ToolBarManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the toolbar
            this.ViewSite.ActionBars.MenuManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "New"; // remember group

            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewExportTemplate(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.ToolBarManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the toolbar
            this.ViewSite.ActionBars.MenuManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "New"; // remember group

            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewMapping(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.ToolBarManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the toolbar
            this.ViewSite.ActionBars.MenuManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "New"; // remember group

            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.AddExistingMapping(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.ToolBarManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the toolbar
            this.ViewSite.ActionBars.MenuManager.AppendToGroup("New",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "New"; // remember group

            // The edit actions are only prepended to the menu, not added to the toolbar. Because
            // each one is prepended, they end up in reverse order of registration: Cut, Copy,
            // Paste.
            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.PasteActionHandler(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.MenuManager.PrependToGroup("Edit",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "Edit"; // remember group

            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.CopyActionHandler(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.MenuManager.PrependToGroup("Edit",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "Edit"; // remember group

            action = new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.CutActionHandler(this);
            this.viewActions.Add(action); // remember the action: e.g. used for updating the state
            this.ViewSite.ActionBars.MenuManager.PrependToGroup("Edit",
                    new ActionItem(action)); // add it to the menu bar
            this.groupActions[action] = "Edit"; // remember group
        }

        /// <inheritdoc cref="IWorkbenchPart.Activate()" />
        /// <remarks>
        /// Update sensitivity of actions every time this window is shown.
        /// </remarks>
        public override void Activate()
        {
            base.Activate();

            //update sensitivity of defined actions for selected items:
            IStructuredSelection structuredSelection =
                    this.Site.SelectionProvider.Selection as IStructuredSelection;

            // The selection may be null here; each action receives it as it is.
            foreach (GalleryViewActions.GalleryViewActionBase action in this.viewActions)
            {
                action.UpdateState(structuredSelection);
            }

            if (this.inError)
            {
                string path = string.Empty;
                if (GalleryRoot.Instance.Location != null)
                {
                    path = GalleryRoot.Instance.Location.ToOSString();
                }
                // Only view-menu items are disabled; toolbar items keep whatever state UpdateState
                // gave them.
                SetContributionManagerEnablement(this.ViewSite.ActionBars.MenuManager, false);
                this.control.ShowErrorMessage(path);
            }
        }

        /// <summary>
        /// This method is called from context menu (about to show upcoming)
        /// and responsible for updating sensitivity of context actions.
        /// </summary>
        /// <param name="sender">Sender (context menu).</param>
        /// <param name="menu">Menu manager instance.</param>
        void ContextMenu_AboutToShow(object sender, IMenuManager menu)
        {
            MenuManager manager = menu as MenuManager;
            if (manager == null)
            {
                return; // operation canceled!
            }
            // put all it actions into context menu
            foreach (GalleryViewActions.GalleryViewActionBase action in this.viewActions)
            {
                // An action without a recorded group falls back to the "Additions" group.
                string whichGroup = this.groupActions.ContainsKey(action) ?
                        this.groupActions[action] : "Additions";
                menu.PrependToGroup(whichGroup, new ActionItem(action));
            }
        }

        /// <inheritdoc cref="IWorkbenchPart.Control" />
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return this.control;
            }
        }

        /// <summary>
        /// Accessor method for the content view control used by this view.
        /// </summary>
        /// <returns>A tree viewer.</returns>
        public TreeViewer Viewer
        {
            get
            {
                return this.control.Viewer;
            }
        }

        /// <summary>
        /// Re-attempt to load the shared documentation.
        /// </summary>
        public void ReloadFromError()
        {
            // With no location configured, the error message is shown with an empty path and the
            // menu is disabled, and inError is left unchanged.
            if (GalleryRoot.Instance.Location == null)
            {
                this.control.ShowErrorMessage(string.Empty);
                SetContributionManagerEnablement(this.ViewSite.ActionBars.MenuManager, false);
                return;
            }

            bool exists = GalleryRoot.Instance.ExistsOnDisk;
            string osPath = GalleryRoot.Instance.Location.ToOSString();
            // The UI changes only when the state flips: the error is hidden when the folder
            // appears, and shown when it disappears.
            if (exists && this.inError)
            {
                this.control.DisableErrorMessage();
                SetContributionManagerEnablement(this.ViewSite.ActionBars.MenuManager, true);
            }
            else if (!exists && !this.inError)
            {
                this.control.ShowErrorMessage(osPath);
                SetContributionManagerEnablement(this.ViewSite.ActionBars.MenuManager, false);
            }
            // Always brought in line with the disk, even when the UI did not change.
            this.inError = !exists;
        }

        /// <summary>
        /// Respond to a change of the gallery root location by ensuring that
        /// the exists flag and the view are updated properly.
        /// </summary>
        /// <param name="sender">Sender object, should always be the GalleryRoot.</param>
        /// <param name="e">Event arguments including the new location.</param>
        void Instance_RootLocationChanged(object sender, GalleryRootLocationChangedEventArgs e)
        {
            // Gallery root events may be raised off the UI thread, so the handler re-invokes
            // itself on the control's thread before it touches the controls.
            if (this.control.InvokeRequired)
            {
                this.control.Invoke(new EventHandler<GalleryRootLocationChangedEventArgs>(
                        this.Instance_RootLocationChanged),
                        new object[] { sender, e });
                return;
            }

            bool exists = GalleryRoot.Instance.ExistsOnDisk;
            if (exists && this.inError)
            {
                this.control.DisableErrorMessage();
                SetContributionManagerEnablement(this.ViewSite.ActionBars.MenuManager, true);
            }
            else if (!exists && !this.inError)
            {
                // The error shows the new location from the event, or an empty string if that
                // location is null.
                string osPath = e.NewLocation != null ? e.NewLocation.ToOSString() : string.Empty;
                this.control.ShowErrorMessage(osPath);
                SetContributionManagerEnablement(this.ViewSite.ActionBars.MenuManager, false);
            }
            this.inError = !exists;
        }

        void Instance_RootReloaded(object sender, EventArgs e)
        {
            if (this.control.InvokeRequired)
            {
                this.control.Invoke(new EventHandler<EventArgs>(
                        this.Instance_RootReloaded),
                        new object[] { sender, e });
                return;
            }

            // A reload reuses the same flip logic as ReloadFromError.
            this.ReloadFromError();
        }

        /// <summary>
        /// Enables and disables all Action-Items in the given contribution manager.
        /// </summary>
        private static void SetContributionManagerEnablement(IContributionManager manager, bool enablement)
        {
            IContributionItem[] items = manager.Items;
            for (int i = 0, s = items.Length; i < s; i++)
            {
                ActionItem actionItem = items[i] as ActionItem;
                if (actionItem != null)
                {
                    IAction action = actionItem.WrappedAction;
                    if (action != null)
                    {
                        // enable / disable
                        if (action.Identifier == null ||
                                !action.Identifier.StartsWith(
                                "IXTADOR.AM.GUI.Documentation.Gallery.Refresh"))
                        {
                            action.Enabled = enablement;
                        }
                    }
                }
            }
        }
    } // end class
} // end namespace
