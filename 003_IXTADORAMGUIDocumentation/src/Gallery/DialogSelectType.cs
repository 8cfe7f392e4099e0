/*
 * Modal dialog that lets the user pick one project item type from a tree. Types with no ancestors
 * form the roots, and their descendants are added level by level. Types the mapping file already
 * contains are greyed out and cannot be chosen. Clicking a node routes through OnSelectionChanged,
 * which keeps the OK button enabled only for a selectable type. Clicking OK records the choice,
 * which callers then read from SelectedType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Helpers;
using IXTADOR.AM.GUI.Jobs;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Util;
using IXTADOR.AM.Util.Collections;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	public class DialogSelectType : Form
	{
		/// <summary>
		/// All candidate types; only those without ancestors are used directly as roots, and the
		/// rest are reached through Children.
		/// </summary>
		private readonly ShortNameType[] types;
		/// <summary>
		/// Decides which types are already mapped and therefore not selectable.
		/// </summary>
		private readonly GalleryMappingFile mappingFile;

		/// <summary>
		/// Stays null unless OK is clicked while a type node is selected.
		/// </summary>
		private ShortNameType selectedType;
		
		private IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private TreeView treeViewTypes;
		
		public ShortNameType SelectedType {
			get { return selectedType; } 
		}

		public DialogSelectType(ShortNameType[] types, GalleryMappingFile mappingFile)
		{
			this.types = types;
			this.mappingFile = mappingFile;
			
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			Init();
		}
		
		private void Init() 
		{
			btnOK.Enabled = false;
			
			// Image index 0 holds this overlay image and index 1 holds the plain one; nodes use
			// index 0 unless FillTreeViewWithTypes sets index 1.
			ImageDescriptor disabled = ImageDescriptor.FromXmlAttribute("", "overlay:" +
			                                                            "{ireg:WorkbenchIcons/Text-horizontalrule}" +
			                                                            "+tr(3,-4)" +
			                                                            "{ireg:WorkbenchIcons/Bullet-go}");
			
			ImageDescriptor normal  = ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Text-horizontalrule");

			ImageList imageList = new ImageList();
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.TransparentColor = Color.Transparent;

			imageList.Images.Add(disabled.CreateImage(true));
			imageList.Images.Add(normal.CreateImage(true));
			
			treeViewTypes.ImageList = imageList;
			
			FillTreeViewWithTypes();
			// Event handlers are attached only after the tree is filled, so building the nodes
			// does not run OnSelectionChanged.
			treeViewTypes.ExpandAll();
			
			// Event handler
			treeViewTypes.MouseDown += new MouseEventHandler(this.treeViewTypes_MouseDown);
			treeViewTypes.AfterSelect += new TreeViewEventHandler(this.treeViewTypes_AfterSelect);
		}
		
		void treeViewTypes_AfterSelect(object sender, TreeViewEventArgs e)
		{
			OnSelectionChanged();
		}
		
		/// <summary>
		/// Both left and right clicks select the node under the pointer; a click on empty space
		/// gets null from GetNodeAt, which clears the selection and disables OK.
		/// </summary>
		void treeViewTypes_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) {
				TreeNode node = treeViewTypes.GetNodeAt(e.X, e.Y);
				treeViewTypes.SelectedNode = node;
				OnSelectionChanged();
			}
		}

		/// <summary>
		/// A node without a ShortNameType tag disables OK. A type already present in the mapping
		/// file has its selection cleared, so the final check also disables OK.
		/// </summary>
		private void OnSelectionChanged()
		{
			TreeNode node = treeViewTypes.SelectedNode;
			if (node == null) {
				btnOK.Enabled = false;
				return;
			}
			
			// find associated type
			ShortNameType selectedType = node.Tag as ShortNameType;
			if (selectedType == null) {
				btnOK.Enabled = false;
				return;
			}
			
			if (mappingFile.ContainsType(selectedType.Id)) {
				treeViewTypes.SelectedNode = null;
			}
			
			btnOK.Enabled = treeViewTypes.SelectedNode != null;
		}
		
		/// <summary>
		/// Builds the tree breadth first. Root types are sorted and queued, then each dequeued node
		/// gets its type's children, sorted and queued in turn. For example, roots B and A are
		/// added as A then B, and A's children are added before any grandchildren.
		/// </summary>
		private void FillTreeViewWithTypes() {
			Queue<TreeNode> queue = new Queue<TreeNode>();
			
			List<ShortNameType> definitions = new List<ShortNameType>();
			foreach (ShortNameType type in types) {
				if (type.Ancestors.Length == 0) {
					definitions.Add(type);
				}
			}
			definitions.Sort();
			
			foreach (ShortNameType type in definitions) {
				if (type.Ancestors.Length == 0) {
					TreeNode node = new TreeNode();
					node.Text = type.Label;
					node.Tag = type;
					
					if (mappingFile.ContainsType(type.Id)) {
						node.ForeColor = SystemColors.GrayText;
						node.ImageIndex = 1;
					}
					
					treeViewTypes.Nodes.Add(node);
					queue.Enqueue(node);
				}
			}
			
			while (queue.Count > 0) {
				TreeNode node = queue.Dequeue();
				ShortNameType type = node.Tag as ShortNameType;
				if (type != null) {
					ShortNameType[] children = type.Children;
					// Sorts the array returned by Children in place before the child nodes are
					// built from it.
					Array.Sort(children);
					for (int i = 0, n = children.Length; i < n; i++) {
						TreeNode child = new TreeNode();
						child.Text = children[i].Label;
						child.Tag = children[i];
						
						if (mappingFile.ContainsType(children[i].Id)) {
							child.ForeColor = SystemColors.GrayText;
							child.ImageIndex = 1;
						}
						node.Nodes.Add(child);
						queue.Enqueue(child);
					}
				}
			}
		}
		
		/// <summary>
		/// The button's DialogResult closes the dialog; this handler only stores the type carried
		/// by the selected node.
		/// </summary>
		void btnOK_Click(object sender, EventArgs e)
		{
			// find selected node
			TreeNode selectedNode = treeViewTypes.SelectedNode;
			if (selectedNode == null)
				return;
			
			// find selected type
			ShortNameType selectedType = selectedNode.Tag as ShortNameType;
			if (selectedType == null)
				return;
			
			this.selectedType = selectedType;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// OK and Cancel are set as AcceptButton and CancelButton, so Enter and Escape map to them.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.treeViewTypes = new TreeView();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(84, 361);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(165, 361);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// treeViewTypes
			// 
			this.treeViewTypes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.treeViewTypes.Location = new Point(12, 12);
			this.treeViewTypes.Name = "treeViewTypes";
			this.treeViewTypes.Size = new Size(306, 340);
			this.treeViewTypes.TabIndex = 3;
			// 
			// DialogSelectType
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(330, 393);
			this.ControlBox = false;
			this.Controls.Add(this.treeViewTypes);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Name = "DialogSelectType";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select Project Item Type";
			this.ResumeLayout(false);
		}
	}
}
