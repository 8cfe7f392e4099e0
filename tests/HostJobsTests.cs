/*
 * Drives the shown main window through its own controls to check navigator and view behaviour.
 * Files are written straight into the project folder and found through the workspace, tree rows
 * are found by the resource in their Tag, and mouse presses reach the tree through its protected
 * OnMouseDown by reflection. Every test relies on the one shared platform, so the constructor
 * reads Workspace first to start it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Layouts;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using Xunit;
using IOPath = System.IO.Path;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>The main window as a user works it: File > New, clicks and right-clicks in the navigator.</summary>
    public class HostJobsTests
    {
        /// <summary>
        /// Flags for reaching protected or private instance members: OnMouseDown and the layout's
        /// CloseView, Views and ViewTabs.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static CommonLayout Layout { get { return GUIPlugin.Workbench.WorkbenchLayout; } }
        private static TreeView Tree { get { return (TreeView)ResourceNavigator.Instance.Viewer.Control; } }

        public HostJobsTests() { Assert.NotNull(TestPlatform.Workspace); Assert.NotNull(GUIPlugin.Workbench); }

        private static IFile Write(string name)
        {
            File.WriteAllText(IOPath.Combine(ProjectFolder, name), "");
            return ResourcesPlugin.Workspace.FindProject("Project").FindFile(name);
        }

        private static TreeNode Node(IFile file)
        {
            // Refresh first so that a file written just before has a row, then expand its parent
            // so that the child rows exist; the search looks only one level below the top rows, so
            // the file must sit directly in a top-level folder such as the project.
            ResourceNavigator.Instance.Viewer.Refresh();
            ResourceNavigator.Instance.Viewer.SetExpandedElement(file.Parent, true);
            return Tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).First(n => file.Equals(n.Tag));
        }

        private static void MouseDown(TreeNode node, MouseButtons button)
        {
            // The press lands two pixels inside the row's top-left corner, so the tree's hit test
            // finds this row; one click and no wheel delta.
            var args = new MouseEventArgs(button, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0);
            typeof(Control).GetMethod("OnMouseDown", Any).Invoke(Tree, new object[] { args });
        }

        [Fact]
        public void FileNew_AsksForTheNameEachTime_AfterAModalDialogHasClosed()
        {
            // The selected project gives File > New its target; UserPresent is set only for the
            // loop and reset in finally, so it does not carry over into other tests.
            ResourceNavigator.Instance.Viewer.Selection = new StructuredSelection(ResourcesPlugin.Workspace.FindProject("Project"));
            WorkbenchWindow.UserPresent = true;
            try
            {
                // Two runs in a row: each must show its own name dialog, since each typed name has
                // to end up as its own .documentation file.
                foreach (string name in new[] { "asked first", "asked second" })
                    WithDialog(f =>
                    {
                        f.Controls.OfType<TextBox>().Single().Text = name;
                        ((Button)f.AcceptButton).PerformClick();
                    }, () => ClickMenu("File", "New", "Documentation"));
            }
            finally { WorkbenchWindow.UserPresent = false; }
            Assert.True(File.Exists(IOPath.Combine(ProjectFolder, "asked first.documentation")));
            Assert.True(File.Exists(IOPath.Combine(ProjectFolder, "asked second.documentation")));
        }

        [Fact]
        public void NavigatorClick_AfterShowView_MakesTheNavigatorActiveAndForwardsItsSelection()
        {
            IFile file = Write("clicked.txt");
            TreeNode node = Node(file);
            Layout.ShowView("IXTADOR.AM.GUI.Documentation.Gallery.GalleryView");
            Assert.NotSame(ResourceNavigator.Instance, Layout.ActivePart);
            // The press reaches the tree before its selection changes, the order in which a real
            // click arrives.
            MouseDown(node, MouseButtons.Left);
            Tree.SelectedNode = node;
            Assert.Same(ResourceNavigator.Instance, Layout.ActivePart);
            Assert.Equal(file, ((IStructuredSelection)Layout.GetCurrentSelection()).FirstElement);
        }

        [Fact]
        public void CloseView_TheLastViewWithTheFocusInIt_RaisesNothing()
        {
            GUIPlugin.OpenWorkbench().Show();
            try
            {
                MethodInfo close = typeof(CommonLayout).GetMethod("CloseView", Any);
                // Every open view is closed first, so the view shown next is the only one.
                foreach (object open in (Array)typeof(CommonLayout).GetProperty("Views", Any).GetValue(Layout))
                    close.Invoke(Layout, new object[] { open });
                var view = (GalleryView)Layout.ShowView(GalleryView.Identifier);
                // Focus returns false when the control cannot take it, so this proves the focus
                // sits inside the view about to be closed.
                Assert.True(view.Viewer.Control.Focus());
                close.Invoke(Layout, new object[] { view });
            }
            finally { GUIPlugin.OpenWorkbench().Hide(); }
        }

        [Fact]
        public void CloseView_TheSelectedFirstView_ShowsThePageThatTakesItsPlace()
        {
            GUIPlugin.OpenWorkbench().Show();
            try
            {
                MethodInfo close = typeof(CommonLayout).GetMethod("CloseView", Any);
                foreach (object open in (Array)typeof(CommonLayout).GetProperty("Views", Any).GetValue(Layout))
                    close.Invoke(Layout, new object[] { open });
                var first = Layout.ShowView(GalleryView.Identifier);
                Layout.ShowView("IXTADOR.AM.SOXC.Views.SOXView");
                Layout.ShowView(GalleryView.Identifier);
                // The views shown were gallery, SOX, then gallery again; after the first view is
                // closed, the tab selected in its place must also be visible, not only selected.
                close.Invoke(Layout, new object[] { first });
                Assert.True(((TabControl)typeof(CommonLayout).GetField("ViewTabs", Any).GetValue(Layout)).SelectedTab.Visible);
            }
            finally { GUIPlugin.OpenWorkbench().Hide(); }
        }

        [Fact]
        public void NavigatorRightClick_OnAnUnselectedRow_SelectsItBeforeTheMenuIsBuilt()
        {
            // The selection starts on another row, so the right press itself must move it to the
            // clicked row.
            IFile before = Write("selected before.txt"), clicked = Write("right clicked.txt");
            Tree.SelectedNode = Node(before);
            MouseDown(Node(clicked), MouseButtons.Right);
            Assert.Equal(clicked, ResourceNavigator.Instance.Viewer.Selection.FirstElement);
        }
    }
}
