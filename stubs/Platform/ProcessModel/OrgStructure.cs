// Stand-in for the workbench host's organisation structure: the departments and roles a .model
// file declares, the units its pools and lanes name, and the dialog that picks units.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.AF;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Grouping;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.Core.OrgStructure
{
    /// <summary>The organisation units of one model; there is none for a model that declares no units.</summary>
    public class OrgStructureManager
    {
        private readonly BPMNTree tree;

        private OrgStructureManager(BPMNTree tree) { this.tree = tree; }

        public static OrgStructureManager GetManager(object obj)
        {
            BPObject o = obj as BPObject;
            return o != null && o.Tree != null && o.Tree.ProcessModelRoot.Children.Count > 0 ? new OrgStructureManager(o.Tree) : null;
        }

        /// <summary>All units, each department before the units inside it.</summary>
        internal BPObject[] Units { get { return tree.AllObjects().Where(o => o is BP_Department || o is BP_Role).ToArray(); } }

        /// <summary>The units the pool or lane names (none for null).</summary>
        public object[] GetOrganizationUnits(BPD_Grouping grouping)
        {
            if (grouping == null)
                return new object[0];
            return grouping.UnitIds.SelectMany(id => tree.FindByID(id).Cast<BPObject>())
                .Where(o => o is BP_Department || o is BP_Role).Distinct().Cast<object>().ToArray();
        }
    }

    /// <summary>The organisation structure lives in the .model file, so its tree and file are the model's.</summary>
    public static class OrgStructureFileManager
    {
        public static BPMNTree GetTree(IFile file) { return ModelFileManager.GetTree(file); }
        public static IFile GetFile(BPMNTree tree) { return ModelFileManager.GetFile(tree); }
    }
}

namespace IXTADOR.AM.GUI.OrgStructure
{
    using IXTADOR.AM.Core.OrgStructure;

    public static class OrgStructureGuiPlugin
    {
        public static readonly OrgStructureMessages Message = new OrgStructureMessages();
    }

    public class OrgStructureMessages
    {
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "Messages.NoDefaultManager", "This process model declares no organisation units. Add <department> and <role> elements to its .model file." },
        };

        public string GetString(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : null;
        }
    }

    /// <summary>Lists the units of an org structure with check boxes.</summary>
    public class SelectOrgUnitDialog : Form
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        private readonly BPObject[] units;

        public SelectOrgUnitDialog(OrgStructureManager manager)
        {
            Text = "Select Organisation Unit";
            units = manager.Units;
            foreach (BPObject unit in units)
                list.Items.Add(unit.CanonicalName);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(list);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 400);
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
        }

        public ISelection CheckedSelection
        {
            get
            {
                object[] checkedUnits = list.CheckedIndices.Cast<int>().Select(i => (object)units[i]).ToArray();
                return checkedUnits.Length == 0 ? StructuredSelection.Empty : new StructuredSelection(checkedUnits);
            }
            set
            {
                object[] wanted = value is IStructuredSelection ? ((IStructuredSelection)value).ToArray() : new object[0];
                for (int i = 0; i < units.Length; i++)
                    list.SetItemChecked(i, wanted.Contains(units[i]));
            }
        }
    }
}
