// Stand-in for the workbench host's process-model file manager: reads a ".model" file (this
// stand-in's own plain XML, see MODEL-FORMAT.md) into a BPMNTree when it is opened and writes the
// tree back on Save; plus the start-up registration of the process model with the platform.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.AF;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Property;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN
{
    public class ModelFileManager : StructuredFileManager
    {
        /// <summary>The session property of a tree's root that holds its file.</summary>
        internal const string FileSessionProperty = "IXTADOR.AM.GUI.Views.Navigator.BPMN.WorkspaceFile";

        internal static readonly Dictionary<string, Type> ElementTypes = new Dictionary<string, Type>
        {
            { "department", typeof(BP_Department) }, { "role", typeof(BP_Role) }, { "diagram", typeof(BPD_Diagram) },
            { "pool", typeof(BPD_Pool) }, { "lane", typeof(BPD_Swimlane) }, { "task", typeof(BPD_Task) },
            { "subProcess", typeof(BPD_SubProcess) }, { "measurePoint", typeof(BPD_MeasurePoint) },
        };

        private static readonly Dictionary<IFile, BPMNTree> trees = new Dictionary<IFile, BPMNTree>();
        private static readonly Regex XPathRegex = new Regex(@"^//\[@ID='(?<id>.*)'\]$");

        public static BPMNTree GetTree(IFile file)
        {
            BPMNTree tree;
            return file != null && trees.TryGetValue(file, out tree) ? tree : null;
        }

        public static IFile GetFile(BPMNTree tree) { return tree == null ? null : tree.ProcessModelRoot.GetSessionProperty(FileSessionProperty) as IFile; }

        public override bool IsOpen(IFile file) { return GetTree(file) != null; }

        /// <summary>Reads the file into a tree, unless it is open already.</summary>
        public override void Open(IFile file, IProgressMonitor monitor)
        {
            if (IsOpen(file))
                return;
            BPMNTree tree = Read(file);
            OnBeforeOpen(file);
            tree.ProcessModelRoot.SetSessionProperty(FileSessionProperty, file);
            trees[file] = tree;
            OnAfterOpen(file);
        }

        public override void Close(IFile file, IProgressMonitor monitor)
        {
            BPMNTree tree = GetTree(file);
            if (tree == null)
                return;
            OnBeforeClose(file);
            trees.Remove(file);
            tree.ProcessModelRoot.SetSessionProperty(FileSessionProperty, null);
            OnAfterClose(file);
        }

        /// <summary>The model root (whose children are the organisation units), then the diagrams.</summary>
        public override object[] GetElements(IFile file)
        {
            BPMNTree tree = GetTree(file);
            return tree == null ? EmptyElements : new object[] { tree.ProcessModelRoot }.Concat(tree.Diagrams).ToArray();
        }

        public override string GetXPathFromObject(IFile file, object target)
        {
            BPObject o = target as BPObject;
            return o != null && o.ID != null && o.Tree != null && o.Tree == GetTree(file) ? "//[@ID='" + o.ID + "']" : null;
        }

        public override object GetObjectFromXPath(IFile file, string xpath)
        {
            Match match = XPathRegex.Match(xpath);
            if (!match.Success)
                return null;
            Open(file, null);
            var found = GetTree(file).FindByID(match.Groups["id"].Value);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>Writes the open tree of the file back to it.</summary>
        public static void Save(IFile file)
        {
            BPMNTree tree = GetTree(file);
            if (tree == null)
                return;
            using (XmlWriter writer = XmlWriter.Create(file.URI, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("model");
                writer.WriteAttributeString("name", tree.ProcessModelRoot.Name);
                foreach (BPObject o in tree.ProcessModelRoot.Children.Concat(tree.Diagrams))
                    Write(writer, o);
                writer.WriteEndElement();
            }
            tree.Dirty = false;
        }

        private static void Write(XmlWriter writer, BPObject o)
        {
            writer.WriteStartElement(ElementTypes.First(t => t.Value == o.GetType()).Key);
            writer.WriteAttributeString("id", o.ID);
            writer.WriteAttributeString("name", o.Name);
            BPD_Grouping grouping = o as BPD_Grouping;
            if (grouping != null && grouping.UnitIds.Count > 0)
                writer.WriteAttributeString("units", string.Join(" ", grouping.UnitIds));
            BPD_Base bpd = o as BPD_Base;
            if (bpd != null)
                foreach (BPD_Property p in bpd.Property)
                {
                    writer.WriteStartElement("property");
                    writer.WriteAttributeString("name", p.Name);
                    if (p.ValueType != TypeCode.String)
                        writer.WriteAttributeString("type", p.ValueType.ToString());
                    if (!p.VisibleInTree)
                        writer.WriteAttributeString("hidden", "true");
                    writer.WriteString(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
            foreach (BPObject child in o.Children)
                Write(writer, child);
            writer.WriteEndElement();
        }

        private static BPMNTree Read(IFile file)
        {
            var doc = new XmlDocument();
            try { doc.Load(file.URI); }
            catch (XmlException e) { throw Error(file, e.Message); }
            if (doc.DocumentElement.Name != "model")
                throw Error(file, "the root element must be <model>");
            var tree = new BPMNTree();
            tree.ChangesPosted += objects => { var navigator = GUI.Views.Navigator.ResourceNavigator.Instance; if (navigator != null) foreach (BPObject o in objects) navigator.Viewer.Refresh(o); };
            tree.ProcessModelRoot.Name = doc.DocumentElement.HasAttribute("name") ? doc.DocumentElement.GetAttribute("name") : file.Name;
            foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                BPObject o = ReadObject(file, tree, e);
                if (o is BPD_Diagram)
                    tree.Diagrams.Add((BPD_Diagram)o);
                else if (o is BPD_Base)
                    throw Error(file, "<" + e.Name + "> must be inside a <diagram>");
                else
                    Add(tree.ProcessModelRoot, o);
            }
            // Objects written without an id get the lowest free number.
            var ids = new HashSet<string>(tree.AllObjects().Select(o => o.ID).Where(id => id != null));
            int n = 1;
            foreach (BPObject o in tree.AllObjects().Where(o => o.ID == null))
            {
                while (ids.Contains(n.ToString(CultureInfo.InvariantCulture)))
                    n++;
                o.ID = n.ToString(CultureInfo.InvariantCulture);
                ids.Add(o.ID);
            }
            return tree;
        }

        private static BPObject ReadObject(IFile file, BPMNTree tree, XmlElement e)
        {
            Type type;
            if (!ElementTypes.TryGetValue(e.Name, out type))
                throw Error(file, "unknown element <" + e.Name + ">");
            var o = (BPObject)Activator.CreateInstance(type);
            o.Tree = tree;
            o.Name = e.GetAttribute("name");
            o.ID = e.HasAttribute("id") ? e.GetAttribute("id") : null;
            if (o is BPD_Grouping)
                ((BPD_Grouping)o).UnitIds.AddRange(e.GetAttribute("units").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            foreach (XmlElement c in e.ChildNodes.OfType<XmlElement>())
            {
                if (c.Name == "property" && o is BPD_Base)
                {
                    TypeCode valueType = c.HasAttribute("type") ? (TypeCode)Enum.Parse(typeof(TypeCode), c.GetAttribute("type")) : TypeCode.String;
                    var p = new BPD_Property(c.GetAttribute("name"), valueType, Convert.ChangeType(c.InnerText, valueType, CultureInfo.InvariantCulture));
                    p.VisibleInTree = c.GetAttribute("hidden") != "true";
                    ((BPD_Base)o).Property.Insert(int.MaxValue, p);
                    continue;
                }
                BPObject child = ReadObject(file, tree, c);
                if ((child is BPD_Base) != (o is BPD_Base) || child is BPD_Diagram)
                    throw Error(file, "<" + c.Name + "> cannot be inside <" + e.Name + ">");
                Add(o, child);
            }
            return o;
        }

        private static void Add(BPObject parent, BPObject child)
        {
            child.Parent = parent;
            parent.Children.Add(child);
        }

        private static CoreException Error(IFile file, string message)
        {
            return new CoreException(new Status(StatusSeverities.Error, "IXTADOR.AM.Core.Resources", 0, "Cannot read the model file " + file.URI + ": " + message, null));
        }
    }
}

namespace IXTADOR.AM.Core.Resources.ProcessModel
{
    /// <summary>The platform start calls Register once: .model files, the tree adapter of model
    /// objects and the short names of their types.</summary>
    public static class ProcessModelStandIn
    {
        private static bool registered;

        public static void Register()
        {
            if (registered)
                return;
            registered = true;
            StructuredFileTypeManager.Instance.Register("model", new ModelFileManager());
            var treeAdapter = new BPObjectTreeAdapter();
            new AdapterFactory(treeAdapter, typeof(ITreeAdapter), typeof(BPObject)).Register();
            new AdapterFactory(new IXTADOR.AM.GUI.Model.WorkbenchAdapter(treeAdapter), typeof(IXTADOR.AM.GUI.Model.IWorkbenchAdapter), typeof(BPObject)).Register();
            var types = new[]
            {
                new ShortNameType("Diagram", "Diagram", typeof(BPD_Diagram)), new ShortNameType("Pool", "Pool", typeof(BPD_Pool)),
                new ShortNameType("Lane", "Lane", typeof(BPD_Swimlane)), new ShortNameType("Activity", "Activity", typeof(BPD_Activity)),
                new ShortNameType("Task", "Task", typeof(BPD_Task)), new ShortNameType("SubProcess", "Sub-process", typeof(BPD_SubProcess)),
                new ShortNameType("MeasurePoint", "Measure point", typeof(BPD_MeasurePoint)),
                new ShortNameType("Department", "Department", typeof(BP_Department)), new ShortNameType("Role", "Role", typeof(BP_Role)),
            };
            foreach (ShortNameType type in types)
                ShortNameManager.Instance.Register(type);
        }
    }

    /// <summary>Model objects as a tree: a diagram object's children are its visible properties and
    /// the objects inside it; the model root's children are the organisation units.</summary>
    internal class BPObjectTreeAdapter : TreeAdapter
    {
        /// <summary>The model root and the diagrams are shown under their file.</summary>
        public override object GetParent(object element)
        {
            BPObject o = (BPObject)element;
            return o.Parent == null || o is BPD_Diagram ? (object)ModelFileManager.GetFile(o.Tree) : o.Parent;
        }

        public override object[] GetChildren(object element)
        {
            BPObject o = (BPObject)element;
            BPD_Base bpd = o as BPD_Base;
            IEnumerable<BPObject> properties = bpd == null ? Enumerable.Empty<BPObject>() : bpd.Property.Where(p => p.VisibleInTree);
            return properties.Concat(o.Children).ToArray();
        }

        public override string GetLabel(object element)
        {
            BPD_Property p = element as BPD_Property;
            return p != null ? p.Name + " = " + p.Value : ((BPObject)element).Name;
        }
    }
}
