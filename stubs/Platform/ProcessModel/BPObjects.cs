// Stand-in for the workbench host's process model objects: BPObject and the BPMN diagram objects
// (diagram, pool, lane, task, sub-process, measure point), their properties, and the organisation
// units (departments, roles) a model declares.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Property;
using IXTADOR.AM.Core.Runtime.Properties;

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects
{
    /// <summary>An object of a process model: it belongs to one tree and has a parent and children.</summary>
    public abstract class BPObject : SessionPropertiesPlatformObject
    {
        internal readonly List<BPObject> Children = new List<BPObject>();
        public string Name { get; internal set; }
        public string ID { get; internal set; }
        public BPMNTree Tree { get; internal set; }
        internal BPObject Parent { get; set; }

        /// <summary>The names from the top object (a diagram or a top unit) down to this one, joined by "/".</summary>
        public string CanonicalName
        {
            get
            {
                string name = Name;
                for (BPObject p = Parent; p != null && !(p is BP_ProcessModel); p = p.Parent)
                    name = p.Name + "/" + name;
                return name;
            }
        }

        public override string ToString() { return Name; }
    }

    /// <summary>The root of a model file; its children are the organisation units the file declares.</summary>
    public class BP_ProcessModel : BPObject { }
}

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.AF
{
    public class BP_Department : BPObject { }
    public class BP_Role : BPObject { }
}

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN
{
    /// <summary>A diagram object: it has named properties and lies in a diagram, maybe in a pool and lane.</summary>
    public abstract class BPD_Base : BPObject
    {
        protected BPD_Base() { Property = new BPD_PropertyCollection(this); }

        public BPD_PropertyCollection Property { get; private set; }

        public BPD_Diagram ParentDiagram { get { return Ancestor<BPD_Diagram>(); } }
        public BPD_Swimlane EnclosingLane { get { return Ancestor<BPD_Swimlane>(); } }
        public BPD_Pool EnclosingPool { get { return Ancestor<BPD_Pool>(); } }

        private T Ancestor<T>() where T : BPObject
        {
            for (BPObject p = Parent; p != null; p = p.Parent)
                if (p is T)
                    return (T)p;
            return null;
        }
    }

    public abstract class BPD_Object : BPD_Base { }

    /// <summary>The properties of a diagram object, by name; an unknown name gives null.</summary>
    public class BPD_PropertyCollection : IEnumerable<BPD_Property>
    {
        private readonly List<BPD_Property> items = new List<BPD_Property>();
        private readonly BPD_Base owner;

        internal BPD_PropertyCollection(BPD_Base owner) { this.owner = owner; }

        public BPD_Property this[string name] { get { return items.FirstOrDefault(p => p.Name == name); } }

        internal int IndexOf(BPD_Property property) { return items.IndexOf(property); }

        internal void Insert(int index, BPD_Property property)
        {
            property.Parent = owner;
            property.Tree = owner.Tree;
            items.Insert(Math.Min(index, items.Count), property);
        }

        internal void Remove(BPD_Property property) { items.Remove(property); }

        public IEnumerator<BPD_Property> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Property
{
    /// <summary>A named value of a diagram object; hidden ones are not shown in the model tree.</summary>
    public class BPD_Property : BPObject
    {
        internal BPD_Property(string name, TypeCode type, object value) { Name = name; ValueType = type; Value = value; VisibleInTree = true; }
        internal TypeCode ValueType { get; private set; }
        public object Value { get; set; }
        public bool VisibleInTree { get; set; }
        internal BPD_Base Owner { get { return (BPD_Base)Parent; } }
    }
}

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document
{
    public class BPD_Diagram : BPD_Object { }
}

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping
{
    /// <summary>A pool or lane; it may name the organisation units (by id) that work in it.</summary>
    public abstract class BPD_Grouping : BPD_Object
    {
        internal readonly List<string> UnitIds = new List<string>();
    }

    public class BPD_Pool : BPD_Grouping { }
    public class BPD_Swimlane : BPD_Grouping { }
}

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Process
{
    public abstract class BPD_Activity : BPD_Object { }
    public class BPD_Task : BPD_Activity { }
    public class BPD_SubProcess : BPD_Activity { }
    public class BPD_MeasurePoint : BPD_Object { }
}
