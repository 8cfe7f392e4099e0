// Stand-in for the workbench host: IXTADOR.AM.GUI.Plugin (the GUI plug-in object, the registries the
// platform start fills from the plug-in manifests, the editor registry and the workbench
// preference store).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Preferences;
using IXTADOR.AM.GUI.Internal;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Plugin
{
    /// <summary>The GUI plug-in: made on first use, with its own resource strings; Workbench is the
    /// main window (made on first use, not shown: Application.Run(GUIPlugin.OpenWorkbench()) shows it).</summary>
    public class GUIPlugin : Core.Runtime.Plugin
    {
        public const string Identifier = "IXTADOR.AM.GUI";
        private static GUIPlugin instance;
        private static WorkbenchWindow workbench;

        private static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
        {
            { "Actions.Cut.Name", "Cut" }, { "Actions.Cut.Description", "Cut the selection to the clipboard" }, { "Actions.Cut.Accelerator", "Ctrl+X" },
            { "Actions.Copy.Name", "Copy" }, { "Actions.Copy.Description", "Copy the selection to the clipboard" }, { "Actions.Copy.Accelerator", "Ctrl+C" },
            { "Actions.Paste.Name", "Paste" }, { "Actions.Paste.Description", "Paste the clipboard into the selection" }, { "Actions.Paste.Accelerator", "Ctrl+V" },
        };

        public static GUIPlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    string state = System.IO.Path.Combine(ResourcesPlugin.Workspace.URI, ".metadata", ".plugins", Identifier);
                    Directory.CreateDirectory(state);
                    string install = System.IO.Path.GetDirectoryName(typeof(GUIPlugin).Assembly.Location);
                    var descriptor = new PluginDescriptor(Identifier, new Core.Runtime.Path(install), new Core.Runtime.Path(state), Strings);
                    Platform.PluginRegistry.Add(descriptor);
                    instance = new GUIPlugin();
                    instance.Initialize(descriptor);
                    instance.Startup();
                }
                return instance;
            }
        }

        public static GUIPlugin Plugin { get { return Instance; } }

        public static IWorkbench Workbench { get { return OpenWorkbench(); } }

        /// <summary>The main window, made if there is none yet.</summary>
        public static WorkbenchWindow OpenWorkbench()
        {
            if (workbench == null || workbench.IsDisposed)
            {
                GUIPlugin plugin = Instance;
                workbench = new WorkbenchWindow();
            }
            return workbench;
        }

        public ImageListImageRegistry GetImageRegistry(string name) { return ImageListImageRegistry.Get(name); }

        public static void Log(string message) { Platform.Log(new Status(StatusSeverities.Information, Identifier, 0, message, null)); }
    }

    public interface IEditorDescriptor
    {
        string Identifier { get; }
    }

    internal class EditorDescriptor : IEditorDescriptor
    {
        public string Identifier { get; set; }
        public string Label { get; set; }
        public Type Type { get; set; }
        public string[] Extensions { get; set; }
        public string[] ObjectTypes { get; set; }
        public bool IsDefault { get; set; }
    }

    /// <summary>The registered editors; the default editor of a file extension or an object type is
    /// the one registered as default for it, else the first registered for it.</summary>
    public class EditorRegistry
    {
        public IEditorDescriptor GetDefaultEditor(string typeFullName) { return Default(e => e.ObjectTypes.Contains(typeFullName)); }

        internal IEditorDescriptor GetDefaultEditor(IFile file)
        {
            string ext = (file.FileExtension ?? "").TrimStart('.');
            return ext.Length == 0 ? null : Default(e => e.Extensions.Any(x => string.Equals(x.TrimStart('.'), ext, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>The default editor of the element's class, else of its base classes and interfaces.</summary>
        internal IEditorDescriptor GetDefaultEditorFor(object element)
        {
            for (Type t = element.GetType(); t != null; t = t.BaseType)
            {
                IEditorDescriptor d = GetDefaultEditor(t.FullName);
                if (d != null)
                    return d;
            }
            return element.GetType().GetInterfaces().Select(i => GetDefaultEditor(i.FullName)).FirstOrDefault(d => d != null);
        }

        internal EditorDescriptor Find(string id) { return WorkbenchRegistry.Editors.FirstOrDefault(e => e.Identifier == id); }

        private static IEditorDescriptor Default(Func<EditorDescriptor, bool> match)
        {
            var matching = WorkbenchRegistry.Editors.Where(match).ToList();
            return matching.FirstOrDefault(e => e.IsDefault) ?? matching.FirstOrDefault();
        }
    }

    internal class ViewEntry { public string Id, Label; public Type Type; }
    internal class ObjectMenuEntry { public string TargetType, Extension, Path, Label; }
    internal class ObjectContributionEntry { public string Id, TargetType, Extension, MenuPath, Label, Icon, PluginId; public Type Type; }
    internal class ViewActionEntry { public string ViewId, Id, Label, Icon, MenuGroup, ToolbarGroup, PluginId; public Type Type; public System.Reflection.PropertyInfo EnabledBy; }
    internal class WorkbenchActionEntry { public string Id, Label, Icon, PluginId; public Type Type; }
    internal class NewFileEntry { public string Label, Extension; public Type Type; }
    internal class AddExistingEntry { public string Label; public Type Type; }

    /// <summary>What the plug-ins contribute to the GUI; the platform start fills it from the
    /// manifests. Type full names are of the target objects' class, a base class or an interface
    /// (e.g. IXTADOR.AM.Core.Resources.Workspace.IFile); extensions may be given with or without
    /// the dot; icons are image specs (ireg:, pr:, overlay:) of the given plug-in.</summary>
    public static class WorkbenchRegistry
    {
        internal static readonly List<ViewEntry> Views = new List<ViewEntry>();
        internal static readonly List<EditorDescriptor> Editors = new List<EditorDescriptor>();
        internal static readonly List<ObjectMenuEntry> ObjectMenus = new List<ObjectMenuEntry>();
        internal static readonly List<ObjectContributionEntry> ObjectContributions = new List<ObjectContributionEntry>();
        internal static readonly List<ViewActionEntry> ViewActions = new List<ViewActionEntry>();
        internal static readonly List<WorkbenchActionEntry> WorkbenchActions = new List<WorkbenchActionEntry>();
        internal static readonly List<NewFileEntry> NewFileWizards = new List<NewFileEntry>();
        internal static readonly List<AddExistingEntry> AddExistingWizards = new List<AddExistingEntry>();
        internal static readonly List<Type> PreferencePages = new List<Type>();

        /// <summary>A view (a View subclass) for Window > Show View.</summary>
        public static void AddView(string id, Type type, string label)
        {
            Views.Add(new ViewEntry { Id = id, Type = type, Label = label ?? id });
        }

        /// <summary>An editor (an Editor subclass) for files of the extensions and objects of the types.</summary>
        public static void AddEditor(string id, Type type, string label, string[] extensions, string[] objectTypes, bool isDefault)
        {
            Editors.Add(new EditorDescriptor { Identifier = id, Type = type, Label = label ?? id, Extensions = extensions ?? new string[0], ObjectTypes = objectTypes ?? new string[0], IsDefault = isDefault });
        }

        /// <summary>An ObjectActionDelegate in the context menu of objects of the type (files only
        /// with the extension, if given). The menu path is "sub-menu ids/group", e.g. "Additions",
        /// "New/Additions"; sub-menus are made as needed.</summary>
        public static void AddObjectContribution(string id, Type actionType, string targetType, string extension, string menuPath, string label, string icon = null, string pluginId = null)
        {
            ObjectContributions.Add(new ObjectContributionEntry { Id = id, Type = actionType, TargetType = targetType, Extension = extension, MenuPath = menuPath, Label = label, Icon = icon, PluginId = pluginId });
        }

        /// <summary>A labelled sub-menu (path of ids, e.g. "New/SectionMenu") in the context menu of
        /// objects of the type, which object action contributors fill.</summary>
        public static void AddObjectMenu(string targetType, string extension, string menuPath, string label)
        {
            ObjectMenus.Add(new ObjectMenuEntry { TargetType = targetType, Extension = extension, Path = menuPath, Label = label });
        }

        /// <summary>A ViewActionDelegate in the view's menu (group given) and/or tool bar (group given);
        /// enabledBy, if given, is the adapter property that enables it for the selected element.</summary>
        public static void AddViewAction(string viewId, Type actionType, string id, string label, string icon = null, string menuGroup = "Additions", string toolbarGroup = null, string pluginId = null, System.Reflection.PropertyInfo enabledBy = null)
        {
            ViewActions.Add(new ViewActionEntry { ViewId = viewId, Type = actionType, Id = id, Label = label, Icon = icon, MenuGroup = menuGroup, ToolbarGroup = toolbarGroup, PluginId = pluginId, EnabledBy = enabledBy });
        }

        /// <summary>A WorkbenchActionDelegate in the Actions menu of the main window.</summary>
        public static void AddWorkbenchAction(Type actionType, string id, string label, string icon = null, string pluginId = null)
        {
            WorkbenchActions.Add(new WorkbenchActionEntry { Type = actionType, Id = id, Label = label, Icon = icon, PluginId = pluginId });
        }

        /// <summary>A NewFile wizard in File > New; new files get the extension.</summary>
        public static void AddNewFileWizard(Type type, string label, string extension)
        {
            NewFileWizards.Add(new NewFileEntry { Type = type, Label = label, Extension = extension });
        }

        /// <summary>An AddExistingFile wizard in File > Add existing.</summary>
        public static void AddExistingFileWizard(Type type, string label)
        {
            AddExistingWizards.Add(new AddExistingEntry { Type = type, Label = label });
        }

        /// <summary>An AbstractPreferencePage in Window > Preferences.</summary>
        public static void AddPreferencePage(Type type) { PreferencePages.Add(type); }
    }
}
