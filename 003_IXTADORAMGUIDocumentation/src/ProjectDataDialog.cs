/*
 * Edits one project data item: its name, a mapping file picked from the combo box, a
 * flatten-hierarchy flag and the set of workbench objects checked in the tree. The caller sets
 * these properties before showing the dialog. OnLoad checks the tree nodes for the objects in
 * ProjectDataObjects. OnClosing rebuilds that list from every checked node, on OK and Cancel
 * alike. The combo lists the mapping file ids in MappingFilesFolder order, and the selected index
 * is used to map back to the file.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.Core.Documentation.Gallery;

namespace IXTADOR.AM.GUI.Documentation
{
    public partial class ProjectDataDialog : Form
    {
        private WorkbenchTreeViewer viewer;
        private IProject currentProject;
        /// <summary>
        /// Holds the objects handed in before load, and the tags of the checked nodes after the
        /// dialog closes.
        /// </summary>
        private readonly List<object> targetObjects;

        /// <summary>
        /// currentProject is stored before Initialize because the content provider receives it.
        /// InitializeComponent must run first, since Initialize wraps treeView1 and fills the combo
        /// box.
        /// </summary>
        public ProjectDataDialog(IProject currentProject)
        {
            targetObjects = new List<object>();
            this.currentProject = currentProject;

            InitializeComponent();

            Initialize();
        }

        public Viewers.TreeViewer Viewer
        {
            get { return viewer; }
        }

        public TreeView TheTreeView
        {
            get { return treeView1; }
        }

        public IProject CurrentProject
        {
            get { return currentProject; }
            set { currentProject = value; }
        }

        public string ProjectDataName
        {
            get { return textBoxMappingFileNodeName.Text; }
            set { textBoxMappingFileNodeName.Text = value; }
        }

        public string ProjectDataMappingFileId
        {
            get
            {
                // Returns null when nothing is selected or there is no mapping files folder.
                // Otherwise the index works only because the combo items were added in the same
                // order as MappingFiles.
                if (comboBoxSelectMappingFile.SelectedIndex == -1)
                    return null;

                if (GalleryRoot.MappingFilesFolder == null)
                    return null;

                return GalleryRoot.MappingFilesFolder.MappingFiles[comboBoxSelectMappingFile.SelectedIndex].Id;
            }
            set
            {
                // A null id, a missing folder or an unknown id all give -1, which clears the
                // selection.
                GalleryMappingFile mappingFile = value != null ? GalleryRoot.MappingFilesFolder != null ? GalleryRoot.MappingFilesFolder.GetMappingFile(value) : null : null;

                comboBoxSelectMappingFile.SelectedIndex = mappingFile != null ? Array.IndexOf(GalleryRoot.MappingFilesFolder.MappingFiles, mappingFile) : -1;
            }
        }

        public object[] ProjectDataObjects
        {
            // The getter hands out a copy, so callers cannot change the internal list.
            get { return targetObjects.ToArray(); }
            set 
            {
                targetObjects.Clear();
                // The value must not be null, because List.AddRange throws on null.
                targetObjects.AddRange(value);
            }
        }

        public bool ProjectDataFlattenHierarchy
        {
            get { return checkBoxFlattenHierarchy.Checked; }
            set { checkBoxFlattenHierarchy.Checked = value; }
        }

        private void Initialize()
        {
            viewer = new WorkbenchTreeViewer(treeView1);

            viewer.ContentProvider = new SelectedWorkbenchContentProvider(currentProject);
            // The input is the content provider itself, and the filter hides the children of files
            // that cannot use XPath.
            viewer.LabelProvider = (IBaseLabelProvider) new WorkbenchImageListLabelProvider();
            viewer.Input = viewer.ContentProvider;
            viewer.AddFilter(new WorkbenchTreeViewerFilter());

            FillComboBoxWithMappingFiles();

            // The first mapping file is preselected. A later set of ProjectDataMappingFileId
            // replaces that choice.
            if (comboBoxSelectMappingFile.Items.Count > 0)
                comboBoxSelectMappingFile.SelectedIndex = 0;
        }

        private void FillComboBoxWithMappingFiles()
        {
            if (GalleryRoot.MappingFilesFolder == null)
                return;

            foreach (GalleryMappingFile data in GalleryRoot.MappingFilesFolder.MappingFiles)
            {
                string id = data.Id;
                // Strips the last eight characters, the length of ".mapping", so "report.mapping"
                // is listed as "report". Each id is expected to end with that suffix.
                id = id.Remove(id.Length - ".mapping".Length);
                comboBoxSelectMappingFile.Items.Add(id);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Checks are applied only at load, so ProjectDataObjects must be set before the dialog
            // is shown.
            LoadCheckedNodes();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The list is rebuilt before base.OnClosing, so any Closing handler already sees the
            // updated ProjectDataObjects. This happens whatever the dialog result is.
            SaveCheckedNodes();
            base.OnClosing(e);
        }

        private void SaveCheckedNodes()
        {
            targetObjects.Clear();
            foreach (TreeNode node in this.TheTreeView.Nodes)
                SaveCheckedNodes(node);
        }

        /// <summary>
        /// Walks the whole subtree depth-first. Checked nodes below unchecked parents are still
        /// collected.
        /// </summary>
        private void SaveCheckedNodes(TreeNode node)
        {
            if (node.Checked)
                targetObjects.Add(node.Tag);
            foreach (TreeNode child in node.Nodes)
                SaveCheckedNodes(child);
        }

        private void LoadCheckedNodes()
        {
            if (CurrentProject == null)
                return;

            foreach (object data in targetObjects)
            {
                // Null entries are skipped. An object that has no node in the tree stays
                // unchecked, and no error is raised.
                if (data != null)
                {
                    TreeNode node = viewer.FindWorkbenchNode(data);

                    if (node != null)
                        node.Checked = true;
                }
            }
        }

        /// <summary>
        /// Only the first selected element is used, and only when it is IAdaptable and has a node
        /// in the tree.
        /// </summary>
        private void btSelectChildren_Click(object sender, EventArgs e)
        {
            IStructuredSelection selection = viewer.Selection as IStructuredSelection;

            if (selection == null)
                return;

            IAdaptable firstElement = selection.FirstElement as IAdaptable;
            if (firstElement == null)
                return;

            TreeNode node = viewer.FindWorkbenchNode(firstElement);

            if (node == null)
                return;

            CheckNodesRecursively(node, true);
        }

        /// <summary>
        /// Each node's element is expanded before its child nodes are visited. The starting node
        /// itself is never checked or unchecked, only its descendants.
        /// </summary>
        private void CheckNodesRecursively(TreeNode node, bool check)
        {
            viewer.SetExpandedElement(node.Tag, true);
            foreach (TreeNode child in node.Nodes)
            {
               child.Checked = check;
               CheckNodesRecursively(child, check);
            }
        }

        private void btDeselectChildren_Click(object sender, EventArgs e)
        {
            IStructuredSelection selection = viewer.Selection as IStructuredSelection;

            // Also stops on the shared empty selection, before FirstElement is read.
            if ((selection == null) || (selection == StructuredSelection.Empty))
                return;

            IAdaptable firstElement = selection.FirstElement as IAdaptable;
            if (firstElement == null)
                return;

            TreeNode node = viewer.FindWorkbenchNode(firstElement);

            if (node == null)
                return;

            CheckNodesRecursively(node, false);
        }
    }
}
