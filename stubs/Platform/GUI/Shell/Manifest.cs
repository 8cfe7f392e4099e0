// Stand-in for the workbench host: reads the GUI extensions of the plug-in manifests (views,
// editors, object actions and menus, view actions, workbench actions, wizards, preference pages)
// into the WorkbenchRegistry.
using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Plugin
{
    public static class WorkbenchManifest
    {
        private static string Attr(XmlElement e, string name) { return e.HasAttribute(name) ? e.GetAttribute(name) : null; }

        private static string[] List(XmlElement e, string name)
        {
            return (Attr(e, name) ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>An attribute "full type name.property name" as the property.</summary>
        private static PropertyInfo Property(XmlElement e, string name, Assembly a)
        {
            string value = Attr(e, name);
            int dot = value == null ? -1 : value.LastIndexOf('.');
            return dot < 0 ? null : a.GetType(value.Substring(0, dot), true).GetProperty(value.Substring(dot + 1));
        }

        private static string Label(PluginDescriptor d, XmlElement e) { return d.GetResourceString(Attr(e, "label") ?? ""); }

        /// <summary>Adds the handlers of the GUI extension elements to the plug-in loader.</summary>
        public static void RegisterHandlers()
        {
            var h = PluginLoader.ExtensionHandlers;
            h["view"] = (d, e, a) => WorkbenchRegistry.AddView(e.GetAttribute("id"), a.GetType(e.GetAttribute("class"), true), Label(d, e));
            h["editor"] = (d, e, a) => WorkbenchRegistry.AddEditor(e.GetAttribute("id"), a.GetType(e.GetAttribute("class"), true), Label(d, e),
                List(e, "extensions"), List(e, "objectTypes"), Attr(e, "default") == "true");
            h["objectAction"] = (d, e, a) => WorkbenchRegistry.AddObjectContribution(e.GetAttribute("id"), a.GetType(e.GetAttribute("class"), true),
                e.GetAttribute("targetType"), Attr(e, "extension"), Attr(e, "menuPath") ?? "Additions", Label(d, e), Attr(e, "icon"), d.Identifier);
            h["objectMenu"] = (d, e, a) => WorkbenchRegistry.AddObjectMenu(e.GetAttribute("targetType"), Attr(e, "extension"), e.GetAttribute("menuPath"), Label(d, e));
            h["viewAction"] = (d, e, a) => WorkbenchRegistry.AddViewAction(e.GetAttribute("view"), a.GetType(e.GetAttribute("class"), true), e.GetAttribute("id"),
                Label(d, e), Attr(e, "icon"), Attr(e, "menuGroup") ?? "Additions", Attr(e, "toolbarGroup"), d.Identifier, Property(e, "enabledBy", a));
            h["workbenchAction"] = (d, e, a) => WorkbenchRegistry.AddWorkbenchAction(a.GetType(e.GetAttribute("class"), true), e.GetAttribute("id"), Label(d, e), Attr(e, "icon"), d.Identifier);
            h["newFile"] = (d, e, a) => WorkbenchRegistry.AddNewFileWizard(a.GetType(e.GetAttribute("class"), true), Label(d, e), Attr(e, "extension"));
            h["addExistingFile"] = (d, e, a) => WorkbenchRegistry.AddExistingFileWizard(a.GetType(e.GetAttribute("class"), true), Label(d, e));
            h["preferencePage"] = (d, e, a) => WorkbenchRegistry.AddPreferencePage(a.GetType(e.GetAttribute("class"), true));
        }
    }
}
