// Stand-in for the workbench host: the plug-in loader. Each plug-in folder holds a plugin.xml
// (this stand-in's own format, see README) naming the plug-in class, the plug-ins it requires,
// its resource strings and its extensions. The loader creates the plug-in objects, starts them in
// dependency order and hands each extension element to the handler registered for its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.StructuredFile;

namespace IXTADOR.AM.Core.Runtime
{
    public static class PluginLoader
    {
        /// <summary>Handlers of extension elements by element name: (plug-in, element, plug-in assembly).</summary>
        public static readonly Dictionary<string, Action<PluginDescriptor, XmlElement, Assembly>> ExtensionHandlers =
            new Dictionary<string, Action<PluginDescriptor, XmlElement, Assembly>>
            {
                { "structuredFileManager", (d, e, a) => StructuredFileTypeManager.Instance.Register(e.GetAttribute("extension"), (IStructuredFileManager)CreateInstance(a, e.GetAttribute("class"))) },
                { "propertyPrefixManager", (d, e, a) => PropertiesManager.Instance.Register((PropertiesPrefixManager)CreateInstance(a, e.GetAttribute("class"))) },
                { "variable", (d, e, a) => PropertiesManager.Instance.Declare(new PropertyVariable { LongId = e.GetAttribute("id"), Label = e.GetAttribute("label"), NeedSource = e.GetAttribute("needSource") == "true" }) },
            };

        /// <summary>Runs after all plug-ins are started (the GUI adds its window set-up here).</summary>
        public static event Action Started;

        public static object CreateInstance(Assembly assembly, string className)
        {
            Type type = assembly.GetType(className, false) ?? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(className, false)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new TypeLoadException("Class not found: " + className);
            return Activator.CreateInstance(type, true);
        }

        /// <summary>Finds the plugin.xml files in the sub-folders of the plug-ins folder, then loads
        /// and starts them on the workspace folder.</summary>
        public static Plugin[] Start(string workspaceFolder, string pluginsFolder)
        {
            ResourcesPlugin.Open(workspaceFolder);
            IXTADOR.AM.Core.Resources.ProcessModel.ProcessModelStandIn.Register();
            var manifests = new List<KeyValuePair<string, XmlElement>>();
            foreach (string dir in Directory.GetDirectories(pluginsFolder).OrderBy(d => d))
            {
                string file = System.IO.Path.Combine(dir, "plugin.xml");
                if (!File.Exists(file))
                    continue;
                var doc = new XmlDocument();
                doc.Load(file);
                manifests.Add(new KeyValuePair<string, XmlElement>(dir, doc.DocumentElement));
            }

            var ordered = new List<KeyValuePair<string, XmlElement>>();
            var pending = new List<KeyValuePair<string, XmlElement>>(manifests);
            while (pending.Count > 0)
            {
                var next = pending.FirstOrDefault(m => Requires(m.Value).All(r => ordered.Any(o => o.Value.GetAttribute("id") == r) || !manifests.Any(x => x.Value.GetAttribute("id") == r)));
                if (next.Value == null)
                    throw new InvalidOperationException("Plug-ins require each other in a cycle.");
                ordered.Add(next);
                pending.Remove(next);
            }

            var plugins = new List<Plugin>();
            foreach (var m in ordered)
            {
                XmlElement root = m.Value;
                string id = root.GetAttribute("id");
                var resources = root.SelectNodes("resource").Cast<XmlElement>().ToDictionary(r => r.GetAttribute("key"), r => r.InnerText);
                string state = System.IO.Path.Combine(workspaceFolder, ".metadata", ".plugins", id);
                // As the product's installer does: a new state folder starts with the data shipped under the plug-in's "install" folder.
                if (!Directory.Exists(state) && Directory.Exists(System.IO.Path.Combine(m.Key, "install")))
                    CopyTree(System.IO.Path.Combine(m.Key, "install"), state);
                Directory.CreateDirectory(state);
                var descriptor = new PluginDescriptor(id, new Path(System.IO.Path.GetFullPath(m.Key)), new Path(System.IO.Path.GetFullPath(state)), resources);
                Platform.PluginRegistry.Add(descriptor);
                Assembly assembly = Assembly.Load(root.GetAttribute("assembly"));
                var plugin = (Plugin)CreateInstance(assembly, root.GetAttribute("class"));
                plugin.Initialize(descriptor);
                plugin.Startup();
                foreach (XmlElement extension in root.ChildNodes.OfType<XmlElement>())
                {
                    Action<PluginDescriptor, XmlElement, Assembly> handler;
                    if (ExtensionHandlers.TryGetValue(extension.Name, out handler))
                        handler(descriptor, extension, assembly);
                }
                plugins.Add(plugin);
            }
            if (Started != null)
                Started();
            return plugins.ToArray();
        }

        private static void CopyTree(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, System.IO.Path.Combine(target, System.IO.Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(source))
                CopyTree(dir, System.IO.Path.Combine(target, System.IO.Path.GetFileName(dir)));
        }

        private static IEnumerable<string> Requires(XmlElement manifest)
        {
            return manifest.SelectNodes("requires").Cast<XmlElement>().Select(r => r.GetAttribute("plugin"));
        }
    }
}
