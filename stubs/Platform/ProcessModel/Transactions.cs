// Stand-in for the workbench host's process-model transactions: undoable commands that add or
// remove a property of a diagram object; each change marks the tree dirty and posts it (which saves it).
using System;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Document;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Property;
using IXTADOR.AM.Core.Runtime.Command;

namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Transactions
{
    public abstract class BPTreeTransactionBase : CommandBase
    {
        protected BPTreeTransactionBase(string name, BPMNTree tree) : base(name) { Tree = tree; }

        public BPMNTree Tree { get; private set; }

        protected void Post(BPObject changed)
        {
            Tree.Dirty = true;
            Tree.EnqueueModification(changed);
            Tree.PostChanges();
        }
    }

    /// <summary>Adds a new property to a diagram object; undo removes it again.</summary>
    public class BPD_CreatePropertyTransaction : BPTreeTransactionBase
    {
        private readonly BPD_Base owner;

        public BPD_CreatePropertyTransaction(string name, BPMNTree tree, string propertyName, BPD_Base owner, TypeCode type, object value, BPD_Diagram diagram)
            : base(name, tree)
        {
            this.owner = owner;
            TargetObject = new BPD_Property(propertyName, type, value);
        }

        public BPD_Property TargetObject { get; private set; }

        public override bool Execute()
        {
            owner.Property.Insert(int.MaxValue, TargetObject);
            Post(owner);
            return true;
        }

        public override bool Unexecute()
        {
            owner.Property.Remove(TargetObject);
            Post(owner);
            return true;
        }
    }

    /// <summary>Removes a property from its diagram object; undo puts it back in its place.</summary>
    public class BPD_DeletePropertyTransaction : BPTreeTransactionBase
    {
        private readonly BPD_Property property;
        private readonly BPD_Base owner;
        private int index;

        public BPD_DeletePropertyTransaction(BPD_Property property) : base("Delete property", property.Tree)
        {
            this.property = property;
            owner = property.Owner;
        }

        public override bool Execute()
        {
            index = owner.Property.IndexOf(property);
            if (index < 0)
                return false;
            owner.Property.Remove(property);
            Post(owner);
            return true;
        }

        public override bool Unexecute()
        {
            owner.Property.Insert(index, property);
            Post(owner);
            return true;
        }
    }

    public static class Deletor
    {
        public static BPTreeTransactionBase CreateDeleteTransaction(BPD_Property property) { return new BPD_DeletePropertyTransaction(property); }
    }
}
