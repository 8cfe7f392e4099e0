using System.Windows.Forms;
using IXTADOR.AM.SOXC.RiskControl;
using IXTADOR.AM.SOXC.Editors;
using IXTADOR.AM.GUI.Resources;
using System.Collections.Generic;
using System.Collections;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.SOXC.Dialogs;
using IXTADOR.AM.SOXC.Actions;
using System;
using System.Drawing;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using XPTable.Models;

namespace IXTADOR.AM.SOXC.Views
{
	public class SOXViewControl:UserControl
	{
	    private SOXView view;
        private SOXBag bag;
        
        private ImageList imageList1;

	    private System.Collections.Generic.Dictionary<ControlPoint, TreeListViewItem> cpToItem;

		public SOXViewControl(SOXView itsview)
		{
			view = itsview;
			InitializeComponent();
            ImageListImageRegistry registry = (ImageListImageRegistry)GUIPlugin.Instance.GetImageRegistry("IXTADOR.AM.SOXC.ToolIcons");
            imageList1 = registry.ImageList;
            treeListRisks.SmallImageList = imageList1;
            listViewControlPoints.SmallImageList = registry.ImageList;
            Applybutton.Enabled = false;

            //COntrol Tool tips  
            toolTip1.SetToolTip(textBox_Responsible, SOXPlugin.Message.GetString("RACI.Responsible.Desc"));
            toolTip1.SetToolTip(textBox_Accountable, SOXPlugin.Message.GetString("RACI.Accountable.Desc"));
            toolTip1.SetToolTip(textBox_Consulted, SOXPlugin.Message.GetString("RACI.Consulted.Desc"));
            toolTip1.SetToolTip(textBox_Informed, SOXPlugin.Message.GetString("RACI.Informed.Desc"));
            toolTip1.SetToolTip(textBox_Verifies, SOXPlugin.Message.GetString("RACI.Verifies.Desc"));
            toolTip1.SetToolTip(textBox_Supportive, SOXPlugin.Message.GetString("RACI.Supportive.Desc"));
            toolTip1.SetToolTip(textBox_Signs, SOXPlugin.Message.GetString("RACI.Signs.Desc"));

            toolTip1.SetToolTip(button_Consulted_Choose, SOXPlugin.Message.GetString("RACI.PickARole"));
            toolTip1.SetToolTip(button_Responsible_Choose, SOXPlugin.Message.GetString("RACI.PickARole"));
            toolTip1.SetToolTip(button1_Supportive, SOXPlugin.Message.GetString("RACI.PickARole"));
            toolTip1.SetToolTip(button_Accountable_Choose, SOXPlugin.Message.GetString("RACI.PickARole"));
            toolTip1.SetToolTip(button_Verifies_Choose, SOXPlugin.Message.GetString("RACI.PickARole"));
            toolTip1.SetToolTip(button_KeepInformed_Choose, SOXPlugin.Message.GetString("RACI.PickARole"));
            toolTip1.SetToolTip(button_Signs_Choose, SOXPlugin.Message.GetString("RACI.PickARole"));
		}

        public PropertyGrid PropertyGrid { get { return propertyGrid1; } }

        public object SelectedObject
        {
            get
            {
                return propertyGrid1.SelectedObject;
            }
            set
            {
                bag = value as SOXBag;
                propertyGrid1.SelectedObject = bag;
                if (bag == null)
                    return;
                // Filling the boxes runs their TextChanged handlers, which write the shown text
                // back into the bag; the Changed flag is put back afterwards so that loading does
                // not count as an edit.
                bool changed = bag.Changed;
                activityExplanation.Text = bag.ActivityDefinition;
                textBox_Responsible.Text = FilterRACI(bag.Responsible);
                textBox_Accountable.Text = FilterRACI(bag.Accountable);
                textBox_Consulted.Text = FilterRACI(bag.Consulted);
                textBox_Informed.Text = FilterRACI(bag.Informed);
                textBox_Supportive.Text = FilterRACI(bag.Supportive);
                textBox_Verifies.Text = FilterRACI(bag.Verifies);
                textBox_Signs.Text = FilterRACI(bag.Signs);
                UpdateRiskList();
                UpdateControlPointList();
                bag.Changed = changed;
                UpdateApply();
            }
        }

        public void SetStatus(bool status)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Activity Explanation

        private void activityExplanation_TextChanged(object sender, EventArgs e)
        {
            bag.ActivityDefinition = activityExplanation.Text; 
            
            bag.Changed = true;
            if (String.IsNullOrEmpty(bag.ActivityDefinition))
            {
                if (bag.SOXedObject != null)
                {
                    bag.ActivityDefinition = bag.SOXedObject.Name;
                    activityExplanation.Text = bag.ActivityDefinition;
                }
            }
            else
                bag.ActivityDefinition = activityExplanation.Text;
            UpdateApply();
        }
        #endregion

        #region Apply button
        private void Applybutton_Click(object sender, EventArgs e)
        {
            bag.LastUpdated = DateTime.Now; 
            string lastUpdatedFormat = SOXPlugin.Message.GetString("Message.UserDomain");
            bag.LastToUpdate =
                String.Format(lastUpdatedFormat, SystemInformation.UserName, SystemInformation.UserDomainName);
            view.ApplyChanges(bag);
            PropertyGrid.SelectedObject = bag;
        }

        #endregion

        #region Risk Tree Stuff

		#region Flags Tools
        private int FlagIndex(object o)
        {
            int ii = 0;
            ImageListImageRegistry registry = (ImageListImageRegistry)GUIPlugin.Instance.GetImageRegistry("IXTADOR.AM.SOXC.ToolIcons");

            if (o is Risk)
            {
                Risk r = o as Risk;
                char[] delim = new char[] { '|' };
                string[] interests = SOXPlugin.Message.GetString("Message.RiskImportances").Split(delim);
                if (r.Importance == interests[0])
                    ii = ((ImageListImageDescriptor)registry.GetImageDescriptor("FlagPurple")).ImageIndex;
                else if (r.Importance == interests[1])
                    ii = ((ImageListImageDescriptor)registry.GetImageDescriptor("FlagYellow")).ImageIndex;
                else if (r.Importance == interests[2])
                    ii = ((ImageListImageDescriptor)registry.GetImageDescriptor("FlagRed")).ImageIndex;
                else
                    ii = ((ImageListImageDescriptor)registry.GetImageDescriptor("FlagPurple")).ImageIndex;
            }
            else if (o is ControlPoint)
            {
			    ii = ((ImageListImageDescriptor)registry.GetImageDescriptor("Eye")).ImageIndex;
            }
            return ii;
        }
		#endregion

        #region PropertyGrid Events

        private void propertyGrid1_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            bag.Changed = true;
             
            UpdateApply();
        }

        public void UpdateApply()
        {
            Applybutton.Enabled = bag.IsConnected;
        }

        #endregion

        private bool ContainsRiskTree(Risk r)
        {
            foreach (TreeListViewItem tvitem in treeListRisks.Items)
            {
                if (tvitem.Tag is RiskInstance)
                {
                    if ((tvitem.Tag as RiskInstance).Risk == r)
                        return true;
                }
            }
            return false;
        }

        private bool ContainsCPTree(ControlPoint cp)
        {
            if (treeListRisks.SelectedItems.Count <= 0)
                return false;
            Object o = treeListRisks.SelectedItems[0].Tag;
            if (o is RiskInstance)
            {
                RiskInstance ri = (o as RiskInstance);
                if (ri.Risk.ControlPoints.Contains(cp.Id))
                    return true;
                if (ri.ControlPoints.Contains(cp.Id))
                    return true;
            }
            return false;
        }

        private void AddControlPointTree(ControlPoint cp, RiskInstance reference, TreeListViewItem item)
        {
            TreeListViewItem subitem;
            subitem = new TreeListViewItem(cp.Name, 1);
            subitem.Tag = new CPTag(cp, reference);
            item.Items.Add(subitem);
            subitem.ImageIndex = FlagIndex(cp);
            subitem.SubItems.Add(cp.Code);

            subitem.SubItems.Add(cp.ControlType);

            subitem.SubItems.Add(cp.Frequency);

            subitem.SubItems.Add(cp.Description);
        }

        private void EnumerateTreeControlPoints(RiskInstance ri, TreeListViewItem item)
        {
            //from risk
            foreach (string id in ri.Risk.ControlPoints)
            {
                ControlPoint cp = SOXPlugin.Manager.FindControlPoint(id);
                if (cp != null)
                    AddControlPointTree(cp, ri, item);
            }

            //from riskInstance
            foreach (string id in ri.ControlPoints)
            {
                ControlPoint cp = SOXPlugin.Manager.FindControlPoint(id);
                if (cp != null)
                    AddControlPointTree(cp, ri, item);
            }
        }

        private void AddRiskToTree(RiskInstance ri)
        {
            Risk r = ri.Risk;
            TreeListViewItem item = new TreeListViewItem(r.RiskName, 0);
            item.ImageIndex = FlagIndex(r);
            item.Expand();
            item.Tag = ri;
            item.SubItems.Add(r.RiskID);
            item.SubItems.Add(r.RiskKind);
            item.SubItems.Add("");
            item.SubItems.Add(r.RiskDescription);
            treeListRisks.Items.Add(item);
            EnumerateTreeControlPoints(ri, item);
        }

        private void UpdateRiskList()
        {
            treeListRisks.Items.Clear();
            foreach (Object o in bag.Risks)
            {
                if (o is RiskInstance)
                {
                    Risk r = (o as RiskInstance).Risk;
                    if (r != null)
                    {
                        AddRiskToTree(o as RiskInstance);
                    }
                }
            }
        }

        #region Button Events

        private void risktreeAddRisk_Click(object sender, System.EventArgs e)
        {
            //build list of persisted risks
            ArrayList curRiskList = bag.Risks;
            List<Risk> curInstanceList = new List<Risk>();
            foreach (Object o in curRiskList)
            {
                RiskInstance ri = o as RiskInstance;
                if (ri != null)
                    curInstanceList.Add(ri.Risk);
            }

            RiskPointPicker rpp = new RiskPointPicker(SOXPlugin.Manager.Risks, curInstanceList);
            if (rpp.ShowDialog() == DialogResult.OK && rpp.SelectedObjects != null)
            {
                //build list of what will be deleted
                List<TreeListViewItem> deleteItemList = new List<TreeListViewItem>();
                foreach (Object item in treeListRisks.Items)
                {
                    TreeListViewItem currentListItem = (TreeListViewItem)item;
                    RiskInstance ri = currentListItem.Tag as RiskInstance; 
                    if (ri == null)
                        deleteItemList.Add(currentListItem);
                    else if (!rpp.SelectedObjects.Contains(ri.Risk))
                    {
                        deleteItemList.Add(currentListItem);
                        bag.Risks.Remove(ri);
                    }
                }

                //execute what will be deleted
                foreach (TreeListViewItem item in deleteItemList)
                {
                    TreeListViewItem currentListItem = item;
                    treeListRisks.Items.Remove(currentListItem);
                }

                //foreach selected risk not in current list
                foreach (Risk r in rpp.SelectedObjects)
                {
                    if (!ContainsRiskTree(r))
                    {
                        RiskInstance ri = new RiskInstance(r);
                        //add it to tree
                        AddRiskToTree(ri);
                        //add risk to bag
                        bag.Risks.Add(ri);
                    }
                }
                UpdateControlPointList();
            }
        }

        private void risktreeControlPoint_Click(object sender, System.EventArgs e)
		{
			TreeListViewItem item = treeListRisks.SelectedItems[0];
			RiskInstance ri = item.Tag is CPTag ? (item.Tag as CPTag).Reference as RiskInstance : item.Tag as RiskInstance;
			if (ri == null)
				return;
            List<ControlPoint> preset = new List<ControlPoint>();
            SOXBag.EnumerateRiskControlPoints(ri, preset);
            ControlPointPicker cpp = new ControlPointPicker(SOXPlugin.Manager.ControlPoints, preset);
            if (cpp.ShowDialog() == DialogResult.OK && cpp.SelectedObjects != null)
            {
                List<TreeListViewItem> deleteItemList = new List<TreeListViewItem>();
                //build list of what will be deleted
                foreach (TreeListViewItem currentListItem in item.Items)
                {
                    CPTag cpTag = currentListItem.Tag as CPTag; 
                    if ((cpTag == null)||(!(cpTag.Reference is RiskInstance))||(!(cpTag.Tag is ControlPoint)))
                    {
                        deleteItemList.Add(currentListItem);
                    }
                    else
                    {
                        ControlPoint currentCP = (ControlPoint)cpTag.Tag;
                        if (!ri.Risk.ControlPoints.Contains(currentCP.Id))
                            deleteItemList.Add(currentListItem);
                    }
                }
                //execute what will be deleted
				foreach (TreeListViewItem i in deleteItemList)
				{
					TreeListViewItem currentListItem = i;
					item.Items.Remove(currentListItem);
				}

                ri.ControlPoints.Clear();

                //foreach selected cp not in current list
                foreach (ControlPoint cp in cpp.SelectedObjects)
                {
                    if (!ri.Risk.ControlPoints.Contains(cp.Id))
                    {
                        //add it to tree;
                        ri.ControlPoints.Add(cp.Id);
                        AddControlPointTree(cp, ri, item);
                    }
                }
                UpdateControlPointList();
            }
        }

        private TreeListViewItem Find(RiskInstance ri)
        {
            foreach (TreeListViewItem item in treeListRisks.Items)
            {
                if ((item.Tag is RiskInstance)&&(item.Tag == ri))
                {
                    return item;
                }
            }
            return null;
        }

        #endregion

        #region Tree List Risks 
        private void risktreeRemove_Click(object sender, System.EventArgs e)
        {
            if (treeListRisks.SelectedItems.Count > 0)
            {
                TreeListViewItem treeItem = (TreeListViewItem)treeListRisks.SelectedItems[0];
                Object item = treeItem.Tag;
                if (item is RiskInstance)
                {
                    RiskInstance ri = item as RiskInstance;
                    bag.Risks.Remove(ri);
                    treeListRisks.Items.Remove(treeItem);
                }
                else if (item is CPTag)
                {
                    RiskInstance ri = (item as CPTag).Reference as RiskInstance;
                    ri.ControlPoints.Remove(((item as CPTag).Tag as ControlPoint).Id);
                    TreeListViewItem parentItem = treeItem.Parent;
                    if (parentItem != null)
                        parentItem.Items.Remove(treeItem);
                }
                UpdateControlPointList();
            }
        }

        private void treeListView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Object selection = null;
            if (treeListRisks.SelectedItems.Count > 0)
                selection = treeListRisks.SelectedItems[0].Tag;
            if (selection is RiskInstance)
                risktreeControlPoint.Enabled = true;
            else
                risktreeControlPoint.Enabled = false;

            risktreeRemove.Enabled = (selection != null);
            if (selection is CPTag)
            {
                RiskInstance ri =
                    (selection as CPTag).Reference as RiskInstance;
                ControlPoint cp = (selection as CPTag).Tag as ControlPoint;
                if ((ri != null) && ((cp == null) || (!(ri.Risk.ControlPoints.Contains(cp.Id)))))
                    risktreeRemove.Enabled = true;
                else
                    risktreeRemove.Enabled = false;
            }
        }
        #endregion

        #endregion

        #region RACI Stuff

        private void RACIPage_Click(object sender, EventArgs e)
        {

        }

        private string FilterRACI(string tofilter)
        {
            if (string.IsNullOrEmpty(tofilter))
            {
                return SOXPlugin.Message.GetString("RACI.NotAssigned");
            }
            else
            {
                return tofilter;
            }
        }

        private bool NullName(string name)
        {
            return (string.IsNullOrEmpty(name) || (name == SOXPlugin.Message.GetString("RACI.NotAssigned")))
                   ? true
                   : false;
        }

        private void button_Responsible_Choose_Click(object sender, EventArgs e)
        {
            try
            {
                OrgPicker pickRole = new OrgPicker();
                if (SelectedObject != null)
                {
                    string cur = pickRole.Run(SelectedObject as SOXBag) as string;
                    if (cur != null)
                        textBox_Responsible.Text = FilterRACI(cur);
                }
            }
            catch(Exception)
            {
                textBox_Responsible.Text = FilterRACI("");
            }

        }

        private void button_Accountable_Choose_Click(object sender, EventArgs e)
        {
            try
            {
                OrgPicker pickRole = new OrgPicker();
                if (SelectedObject != null)
                {
                    string cur = pickRole.Run(SelectedObject as SOXBag) as string;
                    if (cur != null)
                        textBox_Accountable.Text = FilterRACI(cur);
                }
            }
            catch (Exception)
            {
                textBox_Accountable.Text = FilterRACI("");
            }
        }

        private void button1_Supportive_Click(object sender, EventArgs e)
        {
            try
            {
                OrgPicker pickRole = new OrgPicker();
                if (SelectedObject != null)
                {
                    string cur = pickRole.Run(SelectedObject as SOXBag) as string;
                    if (cur != null)
                        if (NullName(textBox_Supportive.Text))
                            textBox_Supportive.Text = FilterRACI(cur);
                        else
                            textBox_Supportive.Text = textBox_Supportive.Text + "," + FilterRACI(cur);
                }
            }
            catch (Exception)
            {
                textBox_Supportive.Text = FilterRACI("");
            }
        }

        private void button_Consulted_Choose_Click(object sender, EventArgs e)
        {
            try
            {
                OrgPicker pickRole = new OrgPicker();
                if (SelectedObject != null)
                {
                    string cur = pickRole.Run(SelectedObject as SOXBag) as string;
                    if (cur != null)
                        if (NullName(textBox_Consulted.Text))
                            textBox_Consulted.Text = FilterRACI(cur);
                        else
                            textBox_Consulted.Text = textBox_Consulted.Text + "," + FilterRACI(cur); 
                }
            }
            catch (Exception)
            {
                textBox_Consulted.Text = FilterRACI("");
            }
        }

        private void button_KeepInformed_Choose_Click(object sender, EventArgs e)
        {
            try
            {
                OrgPicker pickRole = new OrgPicker();
                if (SelectedObject != null)
                {
                    string cur = pickRole.Run(SelectedObject as SOXBag) as string;
                    if (cur != null)
                        if (NullName(textBox_Informed.Text))
                            textBox_Informed.Text = FilterRACI(cur);
                        else
                            textBox_Informed.Text = textBox_Informed.Text + "," + FilterRACI(cur);
                }
            }
            catch (Exception)
            {
                textBox_Informed.Text = FilterRACI("");
            }
        }

        private void button_Verifies_Choose_Click(object sender, EventArgs e)
        {
            try
            {
                OrgPicker pickRole = new OrgPicker();
                if (SelectedObject != null)
                {
                    string cur = pickRole.Run(SelectedObject as SOXBag) as string;
                    if (cur != null)
                        if (NullName(textBox_Verifies.Text))
                            textBox_Verifies.Text = FilterRACI(cur);
                        else
                            textBox_Verifies.Text = textBox_Verifies.Text + "," + FilterRACI(cur);
                }
            }
            catch (Exception)
            {
                textBox_Verifies.Text = FilterRACI("");
            }
        }

        private void button_Signs_Choose_Click(object sender, EventArgs e)
        {
            try
            {
                OrgPicker pickRole = new OrgPicker();
                if (SelectedObject != null)
                {
                    string cur = pickRole.Run(SelectedObject as SOXBag) as string;
                    if (cur != null)
                        if (NullName(textBox_Signs.Text))
                            textBox_Signs.Text = FilterRACI(cur);
                        else
                            textBox_Signs.Text = textBox_Signs.Text + "," + FilterRACI(cur);
                }
            }
            catch (Exception)
            {
                textBox_Signs.Text = FilterRACI("");
            }
        }

        private void textBox_Responsible_TextChanged(object sender, EventArgs e)
        {
            bag.Responsible = FilterRACI(textBox_Responsible.Text);
            bag.Changed = true;
            UpdateApply();
        }

        private void textBox_Accountable_TextChanged(object sender, EventArgs e)
        {
            bag.Accountable = FilterRACI(textBox_Accountable.Text);
            bag.Changed = true;
            UpdateApply();
        }

        private void textBox_Consulted_TextChanged(object sender, EventArgs e)
        {
            bag.Consulted = FilterRACI(textBox_Consulted.Text);
            bag.Changed = true;
            UpdateApply();
        }

        private void textBox_Informed_TextChanged(object sender, EventArgs e)
        {
            bag.Informed = FilterRACI(textBox_Informed.Text);
            bag.Changed = true;
            UpdateApply();
        }

        private void textBox_Verifies_TextChanged(object sender, EventArgs e)
        {
            bag.Verifies = FilterRACI(textBox_Verifies.Text);
            bag.Changed = true;
            UpdateApply();
        }

        private void textBox_Signs_TextChanged(object sender, EventArgs e)
        {
            bag.Signs = FilterRACI(textBox_Signs.Text);
            bag.Changed = true;
            UpdateApply();
        }

        private void textBox_Supportive_TextChanged(object sender, EventArgs e)
        {
            bag.Supportive = FilterRACI(textBox_Supportive.Text);
            bag.Changed = true;
            UpdateApply();
        }

        private void textBox_Responsible_MouseHover(object sender, EventArgs e)
        {
        }
        private void textBox_Accountable_MouseHover(object sender, EventArgs e)
        {
        }
        private void textBox_Supportive_MouseHover(object sender, EventArgs e)
        {
        }
        private void textBox_Consulted_MouseHover(object sender, EventArgs e)
        {
        }
        private void textBox_Informed_MouseHover(object sender, EventArgs e)
        {
        }
        private void textBox_Verifies_MouseHover(object sender, EventArgs e)
        {
        }
        private void textBox_Signs_MouseHover(object sender, EventArgs e)
        {
        }
        #endregion

        /*Begin AS-41713*/
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData & Keys.Control) > 0)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            return false;
        }
        /*End AS-41713*/

        #region Control Point Stuff

        private void buttonEditControlPoints_Click(object sender, EventArgs e)
        {
            List<ControlPoint> preset = bag.GetControlPointsFromRisks();
            List<ControlPoint> bPreset = new List<ControlPoint>(preset);
            bPreset.AddRange(bag.GetIndependentControlPoints());
            ControlPointPicker cpp = new ControlPointPicker(SOXPlugin.Manager.ControlPoints, bPreset);
            cpp.Text = SOXPlugin.Message.GetString("Message.ControlPoint.SelectStandalone");
            if (cpp.ShowDialog() == DialogResult.OK && cpp.SelectedObjects != null)
            {
                bag.ControlPointsIds.Clear();
                foreach (ControlPoint cp in cpp.SelectedObjects)
                {
                    if (!preset.Contains(cp))
                        bag.ControlPointsIds.Add(cp.Id);
                }
                UpdateControlPointList();
            }
        }

        private void UpdateControlPointList()
        {
		cpToItem = new Dictionary<ControlPoint, TreeListViewItem>();
            listViewControlPoints.Items.Clear();
            UpdateControlPointsFromBag();
            UpdateControlPointsFromRisk();
        }

        private void UpdateControlPointsFromBag()
        {
	        List<ControlPoint> preset = bag.GetIndependentControlPoints();
            foreach (ControlPoint cp in preset)
            {
                TreeListViewItem item;
                item = listViewControlPoints.Items.Add(cp.Name, FlagIndex(cp));
                item.SubItems.Add(cp.Code);
                item.SubItems.Add(cp.Description);
			    item.SubItems.Add(SOXPlugin.Message.GetString("Message.ControlPoint.Standalone"));
                item.Tag = cp;
			    cpToItem[cp] = item;
            }
        }

        private void UpdateControlPointsFromRisk()
		{
			List<ControlPoint> preset = bag.GetIndependentControlPoints();
            foreach (Object o in bag.Risks)
            {
                RiskInstance ri = o as RiskInstance;
                if (ri == null)
                {
                    continue;
                }
                List<ControlPoint> riskCps = new List<ControlPoint>();
                SOXBag.EnumerateRiskControlPoints(ri, riskCps);
                foreach (ControlPoint cp in riskCps)
                {
                    TreeListViewItem item = null;
                    if (cpToItem.ContainsKey(cp))
                    {
                        item = cpToItem[cp];
                        if (preset.Contains(cp))
                            item.SubItems[3].Text = SOXPlugin.Message.GetString("Message.ControlPoint.Both");
                    }
                    else
                    {
                        item = listViewControlPoints.Items.Add(cp.Name, FlagIndex(cp));
                        item.SubItems.Add(cp.Code);
                        item.SubItems.Add(cp.Description);
				        item.SubItems.Add(SOXPlugin.Message.GetString("Message.ControlPoint.Inherited"));
                        item.Tag = cp;
					    cpToItem[cp] = item;
                    }
                    TreeListViewItem child = item.Items.Add(ri.Risk.RiskName, FlagIndex(ri.Risk));
                    child.Tag = ri;
                    child.ToolTipText = ri.Risk.RiskName;
                }
            }
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer1 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer treeListViewItemCollectionComparer2 = new System.Windows.Forms.TreeListViewItemCollection.TreeListViewItemCollectionComparer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageActivityExplanation = new System.Windows.Forms.TabPage();
            this.activityExplanation = new System.Windows.Forms.TextBox();
            this.tabPageRisks = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.treeListRisks = new System.Windows.Forms.TreeListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.CodecolumnHeader = new System.Windows.Forms.ColumnHeader();
            this.KindColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.columnFrequency = new System.Windows.Forms.ColumnHeader();
            this.DescriptioncolumnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.risktreeRemove = new System.Windows.Forms.Button();
            this.risktreeControlPoint = new System.Windows.Forms.Button();
            this.risktreeAddRisk = new System.Windows.Forms.Button();
            this.tabPageControlPoints = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonEditControlPoints = new System.Windows.Forms.Button();
            this.listViewControlPoints = new System.Windows.Forms.TreeListView();
            this.columnHeaderCP1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCP2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCP3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCP4 = new System.Windows.Forms.ColumnHeader();
            this.tabPageRACI = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.textBox_Responsible = new System.Windows.Forms.TextBox();
            this.button_Signs_Choose = new System.Windows.Forms.Button();
            this.button1_Supportive = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox_Signs = new System.Windows.Forms.TextBox();
            this.button_Verifies_Choose = new System.Windows.Forms.Button();
            this.button_Responsible_Choose = new System.Windows.Forms.Button();
            this.button_KeepInformed_Choose = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.textBox_Verifies = new System.Windows.Forms.TextBox();
            this.button_Consulted_Choose = new System.Windows.Forms.Button();
            this.textBox_Supportive = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_Accountable = new System.Windows.Forms.TextBox();
            this.textBox_Informed = new System.Windows.Forms.TextBox();
            this.button_Accountable_Choose = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_Consulted = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.Applybutton = new System.Windows.Forms.Button();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl1.SuspendLayout();
            this.tabPageActivityExplanation.SuspendLayout();
            this.tabPageRisks.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tabPageControlPoints.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabPageRACI.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageActivityExplanation);
            this.tabControl1.Controls.Add(this.tabPageRisks);
            this.tabControl1.Controls.Add(this.tabPageControlPoints);
            this.tabControl1.Controls.Add(this.tabPageRACI);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(399, 180);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPageActivityExplanation
            // 
            this.tabPageActivityExplanation.Controls.Add(this.activityExplanation);
            this.tabPageActivityExplanation.Location = new System.Drawing.Point(4, 22);
            this.tabPageActivityExplanation.Name = "tabPageActivityExplanation";
            this.tabPageActivityExplanation.Size = new System.Drawing.Size(391, 154);
            this.tabPageActivityExplanation.TabIndex = 3;
            this.tabPageActivityExplanation.Text = "Activity explanation";
            this.tabPageActivityExplanation.UseVisualStyleBackColor = true;
            // 
            // activityExplanation
            // 
            this.activityExplanation.AcceptsReturn = true;
            this.activityExplanation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.activityExplanation.Location = new System.Drawing.Point(0, 0);
            this.activityExplanation.Multiline = true;
            this.activityExplanation.Name = "activityExplanation";
            this.activityExplanation.Size = new System.Drawing.Size(391, 154);
            this.activityExplanation.TabIndex = 0;
            this.activityExplanation.TextChanged += new System.EventHandler(this.activityExplanation_TextChanged);
            // 
            // tabPageRisks
            // 
            this.tabPageRisks.Controls.Add(this.tableLayoutPanel2);
            this.tabPageRisks.Location = new System.Drawing.Point(4, 22);
            this.tabPageRisks.Name = "tabPageRisks";
            this.tabPageRisks.Size = new System.Drawing.Size(391, 276);
            this.tabPageRisks.TabIndex = 4;
            this.tabPageRisks.Text = "Risk Tree";
            this.tabPageRisks.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.treeListRisks, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(391, 276);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // treeListRisks
            // 
            this.treeListRisks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.CodecolumnHeader,
            this.KindColumnHeader,
            this.columnFrequency,
            this.DescriptioncolumnHeader5});
            treeListViewItemCollectionComparer1.Column = 0;
            treeListViewItemCollectionComparer1.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListRisks.Comparer = treeListViewItemCollectionComparer1;
            this.treeListRisks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListRisks.GridLines = true;
            this.treeListRisks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.treeListRisks.Location = new System.Drawing.Point(3, 3);
            this.treeListRisks.MultiSelect = false;
            this.treeListRisks.Name = "treeListRisks";
            this.treeListRisks.ShowItemToolTips = true;
            this.treeListRisks.Size = new System.Drawing.Size(385, 235);
            this.treeListRisks.TabIndex = 0;
            this.treeListRisks.UseCompatibleStateImageBehavior = false;
            this.treeListRisks.SelectedIndexChanged += new System.EventHandler(this.treeListView1_SelectedIndexChanged);
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Risk";
            this.columnHeader5.Width = 160;
            // 
            // CodecolumnHeader
            // 
            this.CodecolumnHeader.Text = "Code";
            this.CodecolumnHeader.Width = 55;
            // 
            // KindColumnHeader
            // 
            this.KindColumnHeader.Text = "Kind";
            // 
            // columnFrequency
            // 
            this.columnFrequency.Text = "Frequency";
            this.columnFrequency.Width = 67;
            // 
            // DescriptioncolumnHeader5
            // 
            this.DescriptioncolumnHeader5.Text = "Description";
            this.DescriptioncolumnHeader5.Width = 249;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.risktreeRemove, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.risktreeControlPoint, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.risktreeAddRisk, 2, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 244);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(385, 29);
            this.tableLayoutPanel3.TabIndex = 1;
            // 
            // risktreeRemove
            // 
            this.risktreeRemove.AutoSize = true;
            this.risktreeRemove.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.risktreeRemove.Enabled = false;
            this.risktreeRemove.Location = new System.Drawing.Point(3, 3);
            this.risktreeRemove.Name = "risktreeRemove";
            this.risktreeRemove.Size = new System.Drawing.Size(57, 23);
            this.risktreeRemove.TabIndex = 6;
            this.risktreeRemove.Text = "Remove";
            this.risktreeRemove.Click += new System.EventHandler(this.risktreeRemove_Click);
            // 
            // risktreeControlPoint
            // 
            this.risktreeControlPoint.AutoSize = true;
            this.risktreeControlPoint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.risktreeControlPoint.Enabled = false;
            this.risktreeControlPoint.Location = new System.Drawing.Point(66, 3);
            this.risktreeControlPoint.Name = "risktreeControlPoint";
            this.risktreeControlPoint.Size = new System.Drawing.Size(91, 23);
            this.risktreeControlPoint.TabIndex = 7;
            this.risktreeControlPoint.Text = "Control Points...";
            this.risktreeControlPoint.Click += new System.EventHandler(this.risktreeControlPoint_Click);
            // 
            // risktreeAddRisk
            // 
            this.risktreeAddRisk.AutoSize = true;
            this.risktreeAddRisk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.risktreeAddRisk.Location = new System.Drawing.Point(163, 3);
            this.risktreeAddRisk.Name = "risktreeAddRisk";
            this.risktreeAddRisk.Size = new System.Drawing.Size(98, 23);
            this.risktreeAddRisk.TabIndex = 8;
            this.risktreeAddRisk.Text = "Available Risks...";
            this.risktreeAddRisk.Click += new System.EventHandler(this.risktreeAddRisk_Click);
            // 
            // tabPageControlPoints
            // 
            this.tabPageControlPoints.Controls.Add(this.tableLayoutPanel1);
            this.tabPageControlPoints.Location = new System.Drawing.Point(4, 22);
            this.tabPageControlPoints.Name = "tabPageControlPoints";
            this.tabPageControlPoints.Size = new System.Drawing.Size(391, 276);
            this.tabPageControlPoints.TabIndex = 6;
            this.tabPageControlPoints.Text = "Control Points";
            this.tabPageControlPoints.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.buttonEditControlPoints, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.listViewControlPoints, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(391, 276);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // buttonEditControlPoints
            // 
            this.buttonEditControlPoints.AutoSize = true;
            this.buttonEditControlPoints.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonEditControlPoints.Location = new System.Drawing.Point(3, 249);
            this.buttonEditControlPoints.Name = "buttonEditControlPoints";
            this.buttonEditControlPoints.Size = new System.Drawing.Size(148, 23);
            this.buttonEditControlPoints.TabIndex = 3;
            this.buttonEditControlPoints.Text = "Standalone Control Points...";
            this.buttonEditControlPoints.Click += new System.EventHandler(this.buttonEditControlPoints_Click);
            // 
            // listViewControlPoints
            // 
            this.listViewControlPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCP1,
            this.columnHeaderCP2,
            this.columnHeaderCP3,
            this.columnHeaderCP4});
            treeListViewItemCollectionComparer2.Column = 0;
            treeListViewItemCollectionComparer2.SortOrder = System.Windows.Forms.SortOrder.None;
            this.listViewControlPoints.Comparer = treeListViewItemCollectionComparer2;
            this.listViewControlPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewControlPoints.GridLines = true;
            this.listViewControlPoints.Location = new System.Drawing.Point(3, 3);
            this.listViewControlPoints.Name = "listViewControlPoints";
            this.listViewControlPoints.ShowItemToolTips = true;
            this.listViewControlPoints.Size = new System.Drawing.Size(385, 240);
            this.listViewControlPoints.Sorting = System.Windows.Forms.SortOrder.None;
            this.listViewControlPoints.TabIndex = 0;
            this.listViewControlPoints.UseCompatibleStateImageBehavior = false;
            // 
            // columnHeaderCP1
            // 
            this.columnHeaderCP1.Text = "Control Point";
            this.columnHeaderCP1.Width = 150;
            // 
            // columnHeaderCP2
            // 
            this.columnHeaderCP2.Text = "Code";
            // 
            // columnHeaderCP3
            // 
            this.columnHeaderCP3.Text = "Description";
            this.columnHeaderCP3.Width = 152;
            // 
            // columnHeaderCP4
            // 
            this.columnHeaderCP4.Text = "Source";
            this.columnHeaderCP4.Width = 124;
            // 
            // tabPageRACI
            // 
            this.tabPageRACI.Controls.Add(this.tableLayoutPanel4);
            this.tabPageRACI.Location = new System.Drawing.Point(4, 22);
            this.tabPageRACI.Name = "tabPageRACI";
            this.tabPageRACI.Size = new System.Drawing.Size(391, 276);
            this.tabPageRACI.TabIndex = 5;
            this.tabPageRACI.Text = "RACI";
            this.tabPageRACI.ToolTipText = "Who is responsible, accountable, consulted and informed";
            this.tabPageRACI.UseVisualStyleBackColor = true;
            this.tabPageRACI.Click += new System.EventHandler(this.RACIPage_Click);
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 3;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.textBox_Responsible, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.button_Signs_Choose, 2, 8);
            this.tableLayoutPanel4.Controls.Add(this.button1_Supportive, 2, 4);
            this.tableLayoutPanel4.Controls.Add(this.label6, 0, 8);
            this.tableLayoutPanel4.Controls.Add(this.textBox_Signs, 1, 8);
            this.tableLayoutPanel4.Controls.Add(this.button_Verifies_Choose, 2, 7);
            this.tableLayoutPanel4.Controls.Add(this.button_Responsible_Choose, 2, 2);
            this.tableLayoutPanel4.Controls.Add(this.button_KeepInformed_Choose, 2, 6);
            this.tableLayoutPanel4.Controls.Add(this.label5, 0, 7);
            this.tableLayoutPanel4.Controls.Add(this.label7, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this.textBox_Verifies, 1, 7);
            this.tableLayoutPanel4.Controls.Add(this.button_Consulted_Choose, 2, 5);
            this.tableLayoutPanel4.Controls.Add(this.textBox_Supportive, 1, 4);
            this.tableLayoutPanel4.Controls.Add(this.label4, 0, 6);
            this.tableLayoutPanel4.Controls.Add(this.label2, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.textBox_Accountable, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.textBox_Informed, 1, 6);
            this.tableLayoutPanel4.Controls.Add(this.button_Accountable_Choose, 2, 3);
            this.tableLayoutPanel4.Controls.Add(this.label3, 0, 5);
            this.tableLayoutPanel4.Controls.Add(this.textBox_Consulted, 1, 5);
            this.tableLayoutPanel4.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 10;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(391, 276);
            this.tableLayoutPanel4.TabIndex = 21;
            // 
            // textBox_Responsible
            // 
            this.textBox_Responsible.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Responsible.Location = new System.Drawing.Point(79, 13);
            this.textBox_Responsible.Name = "textBox_Responsible";
            this.textBox_Responsible.Size = new System.Drawing.Size(277, 20);
            this.textBox_Responsible.TabIndex = 0;
            this.toolTip1.SetToolTip(this.textBox_Responsible, "Responsible");
            this.textBox_Responsible.TextChanged += new System.EventHandler(this.textBox_Responsible_TextChanged);
            this.textBox_Responsible.MouseHover += new System.EventHandler(this.textBox_Responsible_MouseHover);
            // 
            // button_Signs_Choose
            // 
            this.button_Signs_Choose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Signs_Choose.AutoSize = true;
            this.button_Signs_Choose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_Signs_Choose.Location = new System.Drawing.Point(362, 187);
            this.button_Signs_Choose.Name = "button_Signs_Choose";
            this.button_Signs_Choose.Size = new System.Drawing.Size(26, 23);
            this.button_Signs_Choose.TabIndex = 17;
            this.button_Signs_Choose.Text = "...";
            this.toolTip1.SetToolTip(this.button_Signs_Choose, "Choose a role");
            this.button_Signs_Choose.Click += new System.EventHandler(this.button_Signs_Choose_Click);
            // 
            // button1_Supportive
            // 
            this.button1_Supportive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1_Supportive.AutoSize = true;
            this.button1_Supportive.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button1_Supportive.Location = new System.Drawing.Point(362, 71);
            this.button1_Supportive.Name = "button1_Supportive";
            this.button1_Supportive.Size = new System.Drawing.Size(26, 23);
            this.button1_Supportive.TabIndex = 20;
            this.button1_Supportive.Text = "...";
            this.toolTip1.SetToolTip(this.button1_Supportive, "Choose a role");
            this.button1_Supportive.Click += new System.EventHandler(this.button1_Supportive_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Location = new System.Drawing.Point(3, 184);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(70, 29);
            this.label6.TabIndex = 11;
            this.label6.Text = "Signs:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox_Signs
            // 
            this.textBox_Signs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Signs.Location = new System.Drawing.Point(79, 187);
            this.textBox_Signs.Name = "textBox_Signs";
            this.textBox_Signs.Size = new System.Drawing.Size(277, 20);
            this.textBox_Signs.TabIndex = 5;
            this.toolTip1.SetToolTip(this.textBox_Signs, "Signs");
            this.textBox_Signs.TextChanged += new System.EventHandler(this.textBox_Signs_TextChanged);
            this.textBox_Signs.MouseHover += new System.EventHandler(this.textBox_Signs_MouseHover);
            // 
            // button_Verifies_Choose
            // 
            this.button_Verifies_Choose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Verifies_Choose.AutoSize = true;
            this.button_Verifies_Choose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_Verifies_Choose.Location = new System.Drawing.Point(362, 158);
            this.button_Verifies_Choose.Name = "button_Verifies_Choose";
            this.button_Verifies_Choose.Size = new System.Drawing.Size(26, 23);
            this.button_Verifies_Choose.TabIndex = 16;
            this.button_Verifies_Choose.Text = "...";
            this.toolTip1.SetToolTip(this.button_Verifies_Choose, "Choose a role");
            this.button_Verifies_Choose.Click += new System.EventHandler(this.button_Verifies_Choose_Click);
            // 
            // button_Responsible_Choose
            // 
            this.button_Responsible_Choose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Responsible_Choose.AutoSize = true;
            this.button_Responsible_Choose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_Responsible_Choose.Location = new System.Drawing.Point(362, 13);
            this.button_Responsible_Choose.Name = "button_Responsible_Choose";
            this.button_Responsible_Choose.Size = new System.Drawing.Size(26, 23);
            this.button_Responsible_Choose.TabIndex = 12;
            this.button_Responsible_Choose.Text = "...";
            this.toolTip1.SetToolTip(this.button_Responsible_Choose, "Choose a role");
            this.button_Responsible_Choose.Click += new System.EventHandler(this.button_Responsible_Choose_Click);
            // 
            // button_KeepInformed_Choose
            // 
            this.button_KeepInformed_Choose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_KeepInformed_Choose.AutoSize = true;
            this.button_KeepInformed_Choose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_KeepInformed_Choose.Location = new System.Drawing.Point(362, 129);
            this.button_KeepInformed_Choose.Name = "button_KeepInformed_Choose";
            this.button_KeepInformed_Choose.Size = new System.Drawing.Size(26, 23);
            this.button_KeepInformed_Choose.TabIndex = 15;
            this.button_KeepInformed_Choose.Text = "...";
            this.toolTip1.SetToolTip(this.button_KeepInformed_Choose, "Choose a role");
            this.button_KeepInformed_Choose.Click += new System.EventHandler(this.button_KeepInformed_Choose_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Location = new System.Drawing.Point(3, 155);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(70, 29);
            this.label5.TabIndex = 10;
            this.label5.Text = "Verifies:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label7.Location = new System.Drawing.Point(3, 68);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(70, 29);
            this.label7.TabIndex = 19;
            this.label7.Text = "Supportive:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox_Verifies
            // 
            this.textBox_Verifies.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Verifies.Location = new System.Drawing.Point(79, 158);
            this.textBox_Verifies.Name = "textBox_Verifies";
            this.textBox_Verifies.Size = new System.Drawing.Size(277, 20);
            this.textBox_Verifies.TabIndex = 4;
            this.toolTip1.SetToolTip(this.textBox_Verifies, "Verifies");
            this.textBox_Verifies.TextChanged += new System.EventHandler(this.textBox_Verifies_TextChanged);
            this.textBox_Verifies.MouseHover += new System.EventHandler(this.textBox_Verifies_MouseHover);
            // 
            // button_Consulted_Choose
            // 
            this.button_Consulted_Choose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Consulted_Choose.AutoSize = true;
            this.button_Consulted_Choose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_Consulted_Choose.Location = new System.Drawing.Point(362, 100);
            this.button_Consulted_Choose.Name = "button_Consulted_Choose";
            this.button_Consulted_Choose.Size = new System.Drawing.Size(26, 23);
            this.button_Consulted_Choose.TabIndex = 14;
            this.button_Consulted_Choose.Text = "...";
            this.toolTip1.SetToolTip(this.button_Consulted_Choose, "Choose a role");
            this.button_Consulted_Choose.Click += new System.EventHandler(this.button_Consulted_Choose_Click);
            // 
            // textBox_Supportive
            // 
            this.textBox_Supportive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Supportive.Location = new System.Drawing.Point(79, 71);
            this.textBox_Supportive.Name = "textBox_Supportive";
            this.textBox_Supportive.Size = new System.Drawing.Size(277, 20);
            this.textBox_Supportive.TabIndex = 18;
            this.toolTip1.SetToolTip(this.textBox_Supportive, "Supportive");
            this.textBox_Supportive.TextChanged += new System.EventHandler(this.textBox_Supportive_TextChanged);
            this.textBox_Supportive.MouseHover += new System.EventHandler(this.textBox_Supportive_MouseHover);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(3, 126);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 29);
            this.label4.TabIndex = 9;
            this.label4.Text = "Informed:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(3, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 29);
            this.label2.TabIndex = 7;
            this.label2.Text = "Accountable:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox_Accountable
            // 
            this.textBox_Accountable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Accountable.Location = new System.Drawing.Point(79, 42);
            this.textBox_Accountable.Name = "textBox_Accountable";
            this.textBox_Accountable.Size = new System.Drawing.Size(277, 20);
            this.textBox_Accountable.TabIndex = 1;
            this.toolTip1.SetToolTip(this.textBox_Accountable, "Accountable");
            this.textBox_Accountable.TextChanged += new System.EventHandler(this.textBox_Accountable_TextChanged);
            this.textBox_Accountable.MouseHover += new System.EventHandler(this.textBox_Accountable_MouseHover);
            // 
            // textBox_Informed
            // 
            this.textBox_Informed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Informed.Location = new System.Drawing.Point(79, 129);
            this.textBox_Informed.Name = "textBox_Informed";
            this.textBox_Informed.Size = new System.Drawing.Size(277, 20);
            this.textBox_Informed.TabIndex = 3;
            this.toolTip1.SetToolTip(this.textBox_Informed, "Informed");
            this.textBox_Informed.TextChanged += new System.EventHandler(this.textBox_Informed_TextChanged);
            this.textBox_Informed.MouseHover += new System.EventHandler(this.textBox_Informed_MouseHover);
            // 
            // button_Accountable_Choose
            // 
            this.button_Accountable_Choose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Accountable_Choose.AutoSize = true;
            this.button_Accountable_Choose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_Accountable_Choose.Location = new System.Drawing.Point(362, 42);
            this.button_Accountable_Choose.Name = "button_Accountable_Choose";
            this.button_Accountable_Choose.Size = new System.Drawing.Size(26, 23);
            this.button_Accountable_Choose.TabIndex = 13;
            this.button_Accountable_Choose.Text = "...";
            this.toolTip1.SetToolTip(this.button_Accountable_Choose, "Choose a role");
            this.button_Accountable_Choose.Click += new System.EventHandler(this.button_Accountable_Choose_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(3, 97);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 29);
            this.label3.TabIndex = 8;
            this.label3.Text = "Consulted:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox_Consulted
            // 
            this.textBox_Consulted.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Consulted.Location = new System.Drawing.Point(79, 100);
            this.textBox_Consulted.Name = "textBox_Consulted";
            this.textBox_Consulted.Size = new System.Drawing.Size(277, 20);
            this.textBox_Consulted.TabIndex = 2;
            this.toolTip1.SetToolTip(this.textBox_Consulted, "Consulted");
            this.textBox_Consulted.TextChanged += new System.EventHandler(this.textBox_Consulted_TextChanged);
            this.textBox_Consulted.MouseHover += new System.EventHandler(this.textBox_Consulted_MouseHover);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 29);
            this.label1.TabIndex = 6;
            this.label1.Text = "Responsible:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.Applybutton);
            this.panel1.Controls.Add(this.propertyGrid1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(399, 142);
            this.panel1.TabIndex = 19;
            // 
            // Applybutton
            // 
            this.Applybutton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Applybutton.Location = new System.Drawing.Point(0, 119);
            this.Applybutton.Name = "Applybutton";
            this.Applybutton.Size = new System.Drawing.Size(399, 23);
            this.Applybutton.TabIndex = 36;
            this.Applybutton.Text = "Update";
            this.Applybutton.Click += new System.EventHandler(this.Applybutton_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(4, 6);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.propertyGrid1.Size = new System.Drawing.Size(391, 107);
            this.propertyGrid1.TabIndex = 35;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(399, 326);
            this.splitContainer1.SplitterDistance = 180;
            this.splitContainer1.TabIndex = 20;
            // 
            // SOXViewControl
            // 
            this.Controls.Add(this.splitContainer1);
            this.Name = "SOXViewControl";
            this.Size = new System.Drawing.Size(399, 326);
            this.tabControl1.ResumeLayout(false);
            this.tabPageActivityExplanation.ResumeLayout(false);
            this.tabPageActivityExplanation.PerformLayout();
            this.tabPageRisks.ResumeLayout(false);
            this.tabPageRisks.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tabPageControlPoints.ResumeLayout(false);
            this.tabPageControlPoints.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tabPageRACI.ResumeLayout(false);
            this.tabPageRACI.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
	
		internal float SplitPercent
		{
			get { return (float)splitContainer1.SplitterDistance / (float)splitContainer1.Height; }
			set
			{
				if (value > 0 && value < 1)
					splitContainer1.SplitterDistance = (int)(splitContainer1.Height * value);
			}
		}

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox activityExplanation;
        private System.Windows.Forms.Button Applybutton;
        private System.Windows.Forms.Button button_Accountable_Choose;
        private System.Windows.Forms.Button button_Consulted_Choose;
        private System.Windows.Forms.Button button_KeepInformed_Choose;
        private System.Windows.Forms.Button button_Responsible_Choose;
        private System.Windows.Forms.Button button_Signs_Choose;
        private System.Windows.Forms.Button button_Verifies_Choose;
        private System.Windows.Forms.Button button1_Supportive;
        private System.Windows.Forms.Button buttonEditControlPoints;
        private System.Windows.Forms.ColumnHeader CodecolumnHeader;
        private System.Windows.Forms.ColumnHeader columnFrequency;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeaderCP1;
        private System.Windows.Forms.ColumnHeader columnHeaderCP2;
        private System.Windows.Forms.ColumnHeader columnHeaderCP3;
        private System.Windows.Forms.ColumnHeader columnHeaderCP4;
        private System.Windows.Forms.ColumnHeader DescriptioncolumnHeader5;
        private System.Windows.Forms.ColumnHeader KindColumnHeader;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TreeListView listViewControlPoints;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageActivityExplanation;
        private System.Windows.Forms.TabPage tabPageControlPoints;
        private System.Windows.Forms.TabPage tabPageRACI;
        private System.Windows.Forms.TabPage tabPageRisks;
        private System.Windows.Forms.TextBox textBox_Accountable;
        private System.Windows.Forms.TextBox textBox_Consulted;
        private System.Windows.Forms.TextBox textBox_Informed;
        private System.Windows.Forms.TextBox textBox_Responsible;
        private System.Windows.Forms.TextBox textBox_Signs;
        private System.Windows.Forms.TextBox textBox_Supportive;
        private System.Windows.Forms.TextBox textBox_Verifies;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TreeListView treeListRisks;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Button risktreeAddRisk;
        private System.Windows.Forms.Button risktreeRemove;
        private System.Windows.Forms.Button risktreeControlPoint;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
	}
}
