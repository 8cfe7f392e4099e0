// Stand-in for the workbench host's BPMN tree: the objects of one process model file, their
// lookup by id, and posting of changes (a dirty tree saves itself to its .model file on post).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.Workspace;

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN
{
    public class BPMNTree
    {
        private readonly List<BPObject> modified = new List<BPObject>();
        internal readonly List<BPD_Diagram> Diagrams = new List<BPD_Diagram>();

        internal BPMNTree() { ProcessModelRoot = new BP_ProcessModel { Tree = this }; }

        public BP_ProcessModel ProcessModelRoot { get; private set; }
        public bool Dirty { get; set; }

        /// <summary>Raised by PostChanges with the objects queued since the last post (for views to refresh).</summary>
        public event Action<BPObject[]> ChangesPosted;

        /// <summary>Every object of the tree with this id (units, diagrams and diagram objects).</summary>
        public ArrayList FindByID(string id) { return new ArrayList(AllObjects().Where(o => o.ID == id).ToList()); }

        internal IEnumerable<BPObject> AllObjects()
        {
            return Descendants(ProcessModelRoot).Concat(Diagrams.SelectMany(d => new BPObject[] { d }.Concat(Descendants(d))));
        }

        private static IEnumerable<BPObject> Descendants(BPObject parent)
        {
            foreach (BPObject child in parent.Children)
            {
                yield return child;
                foreach (BPObject d in Descendants(child))
                    yield return d;
            }
        }

        /// <summary>Appends the diagram objects below parent in tree order (each container before its contents).</summary>
        public static void CollectBPDChildren(ArrayList list, BPD_Base parent, bool recursive)
        {
            if (parent == null)
                return;
            foreach (BPD_Base child in parent.Children.OfType<BPD_Base>())
            {
                list.Add(child);
                if (recursive)
                    CollectBPDChildren(list, child, true);
            }
        }

        public void EnqueueModification(BPObject obj)
        {
            if (!modified.Contains(obj))
                modified.Add(obj);
        }

        /// <summary>Saves the tree to its file when it is dirty, then tells listeners which objects changed.</summary>
        public void PostChanges()
        {
            BPObject[] objects = modified.ToArray();
            modified.Clear();
            IFile file = ModelFileManager.GetFile(this);
            if (Dirty && file != null)
                ModelFileManager.Save(file);
            if (ChangesPosted != null)
                ChangesPosted(objects);
        }
    }
}
