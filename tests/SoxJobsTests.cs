/*
 * Drives the SOX view and the six catalogue file types through the running workbench, using
 * reflection to reach private fields, protected event raisers and non-public methods so that each
 * step happens as a selection, click or menu command would cause it. Each test writes its inputs
 * straight into the shared project folder, resolves them as workspace resources, and checks
 * results by reading the saved text back from disk. The constructor starts the platform on first
 * use and snapshots the manager's criteria and COSO catalogues as XML, and Dispose loads them
 * back, so the next test starts from the same two catalogues. Any modal dialog a click opens must
 * be answered through WithDialog, wrapped around the call that opens it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Layouts;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.Actions;
using IXTADOR.AM.SOXC.Editors;
using IXTADOR.AM.SOXC.RiskControl;
using IXTADOR.AM.SOXC.Views;
using Xunit;
using IOPath = System.IO.Path;
using Action = System.Action;
using HostAction = IXTADOR.AM.GUI.Actions.Action;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>The SOX view and the six catalogues (part 001), run as the host runs them: the view
    /// from Window > Show View following the navigator selection, its toolbar actions and buttons,
    /// File > New / Add existing, the catalogue editors, the navigator's object actions.</summary>
    public class SoxJobsTests : IDisposable
    {
        /// <summary>
        /// Public and non-public instance members, so one flag set serves the private fields,
        /// protected OnClick-style raisers and non-public methods reached below.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Looked up by name on every use, so it always resolves against the single workspace the
        /// platform was started on.
        /// </summary>
        private static IProject Project { get { return ResourcesPlugin.Workspace.FindProject("Project"); } }
        private static CommonLayout Layout { get { return GUIPlugin.Workbench.WorkbenchLayout; } }
        private static ConfigManager Manager { get { return SOXPlugin.Manager; } }

        // Opening an empty assertion or COSO file loads it into the plug-in's catalogues; each test puts them back.
        private readonly string criteria, cosos;

        /// <summary>
        /// Reading TestPlatform.Workspace starts the platform the first time any test class is
        /// built; later constructors reuse the same workspace and workbench.
        /// </summary>
        public SoxJobsTests()
        {
            Assert.NotNull(TestPlatform.Workspace);
            Assert.NotNull(GUIPlugin.Workbench);
            // The snapshot is taken before the test body runs, so files the test opens cannot
            // change what Dispose restores.
            criteria = Manager.CriteriaToXml();
            cosos = Manager.CososToXml();
        }

        public void Dispose()
        {
            // Runs even when the test failed, putting back the criteria and COSO catalogues that
            // opening an empty file may have replaced.
            Manager.XmlToCriteria(criteria);
            Manager.XmlToCosos(cosos);
        }

        /// <summary>
        /// Writes on disk first and then asks the project for the resource, so the return value
        /// relies on FindFile seeing a file created outside the resource API; an existing file of
        /// that name is overwritten.
        /// </summary>
        private static IFile Write(string name, string text)
        {
            File.WriteAllText(IOPath.Combine(TestPlatform.ProjectFolder, name), text);
            return Project.FindFile(name);
        }

        private static BPMNTree Model(string name)
        {
            // One department D1 with role R1, and a diagram 1 holding pool 2 (unit D1), lane 3
            // (unit R1) and task 4; the ids 1 to 4 are the diagram elements the SOX view works on.
            IFile file = Write(name, "<model><department id=\"D1\" name=\"Sales\"><role id=\"R1\" name=\"Clerk\"/></department>" +
                "<diagram id=\"1\" name=\"Orders\"><pool id=\"2\" name=\"Company\" units=\"D1\"><lane id=\"3\" name=\"Desk\" units=\"R1\">" +
                "<task id=\"4\" name=\"Check order\"/></lane></pool></diagram></model>");
            // Opening through the file-type manager parses the file, which is what makes GetTree
            // return a loaded tree for it.
            ResourcesPlugin.StructuredFileTypeManager.GetManager(file).Open(file, null);
            return ModelFileManager.GetTree(file);
        }

        /// <summary>
        /// FindByID returns a list; the first hit is taken, so an unknown id throws instead of
        /// returning null.
        /// </summary>
        private static BPD_Base Find(BPMNTree tree, string id) { return (BPD_Base)tree.FindByID(id)[0]; }
        /// <summary>
        /// Reads the saved file from disk, so assertions on it see only what the view actually
        /// wrote, not the in-memory tree.
        /// </summary>
        private static string Text(BPMNTree tree) { return File.ReadAllText(ModelFileManager.GetFile(tree).URI); }
        private static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, Any).GetValue(o); }
        /// <summary>
        /// Invokes the protected OnClick so the Click handlers run even though the control is never
        /// shown or focused.
        /// </summary>
        private static void Click(Control c) { typeof(Control).GetMethod("OnClick", Any).Invoke(c, new object[] { EventArgs.Empty }); }
        private static void Click(Control owner, string button) { Click(Field<Button>(owner, button)); }
        /// <summary>
        /// Runs one of the view's toolbar actions, looked up by its private field name, on the
        /// current view.
        /// </summary>
        private static void Act(string action) { Field<HostAction>(View(), action).Run(); }

        /// <summary>
        /// Goes through ShowView with the view's id, as Window &gt; Show View does, so the existing
        /// view is returned when one is open.
        /// </summary>
        private static SOXView View() { return (SOXView)Layout.ShowView("IXTADOR.AM.SOXC.Views.SOXView"); }

        /// <summary>The user clicks into the navigator and selects the element there.</summary>
        private static void Select(object element)
        {
            // The navigator is made the active part first, because the SOX view follows the
            // selection of the active part only.
            typeof(CommonLayout).GetMethod("SetActivePart", Any).Invoke(Layout, new object[] { ResourceNavigator.Instance });
            // Refresh lets the viewer see files and elements created since the last refresh, so
            // setting the selection finds a node for them.
            ResourceNavigator.Instance.Viewer.Refresh();
            ResourceNavigator.Instance.Viewer.Selection = new StructuredSelection(element);
        }

        /// <summary>Presses a button of an editor control's tool bar.</summary>
        private static void Press(Control control, string button)
        {
            // The button is taken from the editor control's private field, and its Parent is the
            // ToolBar that raises ButtonClick.
            var b = Field<ToolBarButton>(control, button);
            typeof(ToolBar).GetMethod("OnButtonClick", Any).Invoke(b.Parent, new object[] { new ToolBarButtonClickEventArgs(b) });
        }

        private static void CheckAllAndOk(Form f)
        {
            // Checks every item in every list view anywhere in the dialog, then presses its accept
            // button, so all offered entries are picked.
            foreach (ListViewItem item in All(f).OfType<ListView>().SelectMany(l => l.Items.Cast<ListViewItem>()))
                item.Checked = true;
            Click((Button)f.AcceptButton);
        }

        /// <summary>
        /// Depth-first, each control listed before its children, reaching controls nested at any
        /// depth.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }

        // ---- the SOX view ----

        [Fact]
        public void SoxView_FollowsSelection_ConnectApplyReopenDisconnect_InModelFile()
        {
            // Each test uses its own model file name, so files left by other tests in the shared
            // project do not interfere.
            BPMNTree tree = Model("view.model");
            SOXView view = View();
            var control = (SOXViewControl)view.Control;
            var connect = Field<HostAction>(view, "connectAction");
            var disconnect = Field<HostAction>(view, "disconnectAction");
            // Diagram 1, pool 2, lane 3 and task 4 each yield a bag wrapping that same element,
            // with connect enabled and disconnect disabled while not yet connected.
            foreach (string id in new[] { "1", "2", "3", "4" })
            {
                Select(Find(tree, id));
                Assert.Same(Find(tree, id), ((SOXBag)control.SelectedObject).SOXedObject);
                Assert.True(connect.Enabled && !disconnect.Enabled);
            }
            // The department is not one of the diagram's elements, so neither action is offered
            // for it.
            Select(tree.FindByID("D1")[0]);
            Assert.False(connect.Enabled || disconnect.Enabled);

            Select(Find(tree, "4"));
            // Connect writes to disk at once: the bag is saved as a SOXcBag element marked
            // hidden="true".
            connect.Run();
            Assert.Contains("name=\"SOXcBag\"", Text(tree));
            Assert.Contains("hidden=\"true\"", Text(tree));
            Assert.True(disconnect.Enabled && !connect.Enabled);

            // Editing either text box is what enables Apply; the Click below then writes the
            // edited text into the model file.
            Field<TextBox>(control, "activityExplanation").Text = "Checks every order";
            Field<TextBox>(control, "textBox_Signs").Text = "Boss";
            Assert.True(Field<Button>(control, "Applybutton").Enabled);
            Click(control, "Applybutton");
            Assert.Contains("Checks every order", Text(tree));

            // Closing and reopening the file drops the in-memory tree, so the tree and the
            // selected element are fetched again and the bag is rebuilt from the saved text only.
            IFile file = ModelFileManager.GetFile(tree);
            var manager = ResourcesPlugin.StructuredFileTypeManager.GetManager(file);
            manager.Close(file, null);
            manager.Open(file, null);
            tree = ModelFileManager.GetTree(file);
            Select(Find(tree, "4"));
            var bag = (SOXBag)control.SelectedObject;
            Assert.True(bag.IsConnected);
            Assert.Equal("Checks every order", bag.ActivityDefinition);
            Assert.Equal("Boss", bag.Signs);

            // Disconnect removes the bag from the file, and connecting again adds a fresh one.
            disconnect.Run();
            Assert.DoesNotContain("SOXcBag", Text(tree));
            Assert.True(connect.Enabled && !disconnect.Enabled);
            connect.Run();
            Assert.Contains("name=\"SOXcBag\"", Text(tree));
        }

        [Fact]
        public void SoxView_ConnectAndDisconnect_NeverShowTheHiddenBagInTheNavigator()
        {
            BPMNTree tree = Model("hidden.model");
            SOXView view = View();
            Select(Find(tree, "4"));
            // Expanding the file and all four elements forces the navigator to build their child
            // nodes, so a visible bag would show up as a node.
            foreach (object o in new object[] { ModelFileManager.GetFile(tree), Find(tree, "1"), Find(tree, "2"), Find(tree, "3"), Find(tree, "4") })
                ResourceNavigator.Instance.Viewer.SetExpandedElement(o, true);
            // Walks every node of the navigator tree, expanded or not, looking for a label
            // starting with SOXcBag.
            Func<bool> bagShown = () => Nodes(((TreeView)ResourceNavigator.Instance.Viewer.Control).Nodes).Any(n => n.Text.StartsWith("SOXcBag"));
            Field<HostAction>(view, "connectAction").Run();
            Assert.False(bagShown());
            // Checked again after a full refresh, since a rebuilt tree could show what the
            // incremental update did not.
            ResourceNavigator.Instance.Viewer.Refresh();
            Assert.False(bagShown());
            Field<HostAction>(view, "disconnectAction").Run();
            Assert.False(bagShown());
        }

        [Fact]
        public void SoxView_RaciRolesPickedThroughOrgPicker_AppliedIntoModel()
        {
            BPMNTree tree = Model("raci.model");
            var control = (SOXViewControl)View().Control;
            Select(Find(tree, "4"));
            Act("connectAction");
            var bag = (SOXBag)control.SelectedObject;
            // Cleared so that each pick below is seen to set Changed by itself.
            bag.Changed = false;
            string[] roles = { "Responsible", "Accountable", "Consulted", "KeepInformed", "Verifies", "Signs" };
            foreach (string role in roles)
            {
                // The picker dialog is accepted as it opens, which picks Sales/Clerk; the buttons
                // are named button_<role>_Choose, e.g. button_KeepInformed_Choose for the Informed
                // value.
                WithDialog(f => Click((Button)f.AcceptButton), () => Click(control, "button_" + role + "_Choose"));
                Assert.True(bag.Changed);
            }
            // The supportive role has its own button name pattern, so it is clicked apart from the
            // six.
            WithDialog(f => Click((Button)f.AcceptButton), () => Click(control, "button1_Supportive"));
            // Distinct over the seven values leaves exactly one entry, so all seven roles hold
            // Sales/Clerk.
            Assert.Equal(new[] { "Sales/Clerk" }, new[] { bag.Responsible, bag.Accountable, bag.Consulted, bag.Informed, bag.Verifies, bag.Signs, bag.Supportive }.Distinct());
            Click(control, "Applybutton");
            // Splitting on the text gives one more piece than there are matches: seven roles
            // written give eight pieces, and 8 - 1 = 7.
            Assert.Equal(7, Text(tree).Split(new[] { "Sales/Clerk" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void SoxView_ProjectDefaultCatalogues_RisksControlPointsAndGridEdited_AppliedIntoModel()
        {
            // Risk 41 lists the inherited point only, while the standalone point is reachable
            // through no risk.
            var inherited = new ControlPoint { Name = "Four eyes" };
            var standalone = new ControlPoint { Name = "Log review" };
            IFile cps = Write("view.csoxcontrolpoints", ControlPoint.ToXml(new ControlPointBag(new ArrayList { inherited, standalone })));
            var risk = new Risk(41, "Fraud", "Unapproved payment");
            risk.ControlPoints.Add(inherited.Id);
            IFile risks = Write("view.csoxrisks", Risk.ToXml(new RiskBag(new ArrayList { risk })));
            IFile ratings = Write("view.csoxratings", Rating.ToXml(new RatingBag(new ArrayList { new Rating("Effective", "a"), new Rating("Weak", "b") })));
            BPMNTree tree = Model("risks.model");
            var control = (SOXViewControl)View().Control;
            Select(Find(tree, "4"));
            // The three files are made project defaults through the navigator's object actions, as
            // the context menu does.
            Run<SetDefaultControlPointsFileAction>(cps);
            Run<SetDefaultRiskFileAction>(risks);
            Run<SetDefaultRatingFileAction>(ratings);
            try
            {
                // Moving the selection away and back makes the view reload the catalogues, so the
                // new default risk file is the one in Manager.Risks.
                Select(Find(tree, "3"));
                Select(Find(tree, "4"));
                Assert.Equal(new[] { "Fraud" }, Manager.Risks.list.Cast<Risk>().Select(r => r.RiskName));
                Act("connectAction");
                var bag = (SOXBag)control.SelectedObject;

                // With all entries checked, the risk dialog adds risk 41 and the control point
                // dialog picks both points.
                WithDialog(CheckAllAndOk, () => Click(control, "risktreeAddRisk"));
                Assert.Equal("41", ((RiskInstance)Assert.Single(bag.Risks)).ID);
                WithDialog(CheckAllAndOk, () => Click(control, "buttonEditControlPoints"));
                // Only the standalone point stays in the bag's own list; the inherited one is
                // already reached through risk 41.
                Assert.Equal(new[] { standalone.Id }, bag.ControlPointsIds);
                Click(control, "Applybutton");
                Assert.Contains(standalone.Id, Text(tree));
                // The risk instances are stored as escaped XML inside the model file, hence the
                // &lt; and &gt; forms.
                Assert.Contains("&lt;ID&gt;41&lt;/ID&gt;", Text(tree));

                PropertyDescriptor rating = TypeDescriptor.GetProperties(bag)["ActualComplianceRating"];
                // The rating property offers exactly the names from the default rating file, in
                // file order.
                Assert.Equal(new[] { "Effective", "Weak" }, rating.Converter.GetStandardValues(null).Cast<string>());
                bag.Changed = false;
                rating.SetValue(bag, "Weak");
                TypeDescriptor.GetProperties(bag)["Evaluation"].SetValue(bag, 7);
                // Setting values through descriptors raises no grid event, so the grid's protected
                // OnPropertyValueChanged is invoked as it is after a user edit, which is what
                // marks the bag changed and enables Apply.
                typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", Any).Invoke(control.PropertyGrid, new object[] { new PropertyValueChangedEventArgs(control.PropertyGrid.SelectedGridItem, null) });
                Assert.True(bag.Changed && Field<Button>(control, "Applybutton").Enabled);
                Click(control, "Applybutton");
                Assert.Contains("&gt;Weak&lt;", Text(tree));
                Assert.Contains("&lt;Evaluation&gt;7&lt;", Text(tree));
            }
            finally
            {
                // Defaults are removed in reverse order even when an assertion failed, so later
                // tests see no project defaults.
                Run<RemoveDefaultRatingFileAction>(ratings);
                Run<RemoveDefaultRiskFileAction>(risks);
                Run<RemoveDefaultControlPointsFileAction>(cps);
            }
            Assert.Null(Manager.ProjectDefaultRisks.GetDefault(Project));
            Assert.DoesNotContain(Manager.Risks.list.Cast<Risk>(), r => r.RiskName == "Fraud");
            // Without a project default, the risk catalogue falls back to a list that holds an
            // entry named Risk 0 and no Fraud.
            Assert.Contains(Manager.Risks.list.Cast<Risk>(), r => r.RiskName == "Risk 0");
        }

        [Fact]
        public void SoxView_StatusTimer_SetsUnlicensedState()
        {
            SOXView old = View();
            // The open view is closed through the layout's non-public CloseView, so the next
            // ShowView builds a new view whose timer starts afresh.
            typeof(CommonLayout).GetMethod("CloseView", Any).Invoke(Layout, new object[] { old });
            Manager.ProcessColor = Color.Green;
            try
            {
                SOXView view = View();
                var timer = Field<Timer>(view, "t");
                // Pumps messages so the WinForms timer can tick, for at most 80 rounds of 100 ms,
                // about 8 seconds, stopping early once the timer disables itself.
                for (int i = 0; i < 80 && timer.Enabled; i++, System.Threading.Thread.Sleep(100))
                    Application.DoEvents();
                Assert.False(timer.Enabled);
            }
            finally
            {
                // The timer's work is checked by the colour it left: White. It is set to White
                // anyway, so later tests never run with Green.
                Color state = Manager.ProcessColor;
                Manager.ProcessColor = Color.White;
                Assert.Equal(Color.White, state);
            }
        }

        // ---- the six catalogues ----

        private static IFile New(NewFile wizard, string name)
        {
            // The wizard gets the root folder and the full disk path; the file must exist on disk
            // afterwards.
            var file = (IFile)wizard.Create(Project.RootFolder, IOPath.Combine(TestPlatform.ProjectFolder, name));
            Assert.True(File.Exists(file.URI));
            return file;
        }

        private static void SelectCell(Control control, int row)
        {
            // Takes the first DataGridView nested in the editor's table, then selects only the
            // first cell of the row so the toolbar buttons act on that row.
            DataGridView grid = All(Table(control)).OfType<DataGridView>().First();
            grid.ClearSelection();
            grid.CurrentCell = grid.Rows[row].Cells[0];
            grid.Rows[row].Cells[0].Selected = true;
        }

        [Fact]
        public void NewCatalogueFiles_AreCreatedAndOpenInTheirOwnEditors()
        {
            // One call per catalogue type: each wizard must create its file and open it in the
            // editor of the matching type.
            NewOpens<RiskEditor>(new AddRiskFile(), ".csoxrisks");
            NewOpens<RatingEditor>(new AddRatingFile(), ".csoxratings");
            NewOpens<CriteriaEditor>(new AddCriteriaFile(), ".csoxassertions");
            NewOpens<CososEditor>(new AddCosoFile(), ".csoxcosos");
            NewOpens<ControlPointEditor>(new AddControlPointFile(), ".csoxcontrolpoints");
            NewOpens<TestPointEditor>(new AddTestPointFile(), ".csoxtests");
        }

        private static void NewOpens<T>(NewFile wizard, string ext) where T : IEditor
        {
            IFile file = New(wizard, "new" + ext);
            Assert.Same(file, Project.FindFile("new" + ext));
            // Checks both the editor type and that its input is the new file, by comparing disk
            // paths.
            Assert.Equal(file.URI, ((FileEditorInput)Assert.IsType<T>(Layout.ActiveEditor).EditorInput).File.URI);
            // Closed without saving, so the new file stays as the wizard wrote it.
            Layout.CloseEditor(Layout.ActiveEditor, false);
        }

        [Fact]
        public void AddExistingRiskFile_NavigatorShowsEntries_DoubleClickOpensRiskEditor()
        {
            // The source lies outside the workspace, in the temp folder, so adding it has to copy
            // it into the project.
            string source = IOPath.Combine(IOPath.GetTempPath(), Guid.NewGuid().ToString("N") + ".csoxrisks");
            File.WriteAllText(source, Risk.ToXml(new RiskBag(new ArrayList { new Risk(1, "Theft", "a"), new Risk(2, "Loss", "b") })));
            MethodInfo add = typeof(AddExistingFile).GetMethod("Add", Any);
            IFile file = null;
            // The answer does nothing, so any dialog Add shows is closed on the following timer
            // tick; the non-public Add is called with the folder, the source path and "Add".
            WithDialog(f => { }, () => file = (IFile)add.Invoke(new AddExistingRiskFile(), new object[] { Project.RootFolder, source, "Add" }));
            Assert.True(File.Exists(IOPath.Combine(TestPlatform.ProjectFolder, IOPath.GetFileName(source))));

            var viewer = ResourceNavigator.Instance.Viewer;
            viewer.Refresh();
            viewer.SetExpandedElement(file, true);
            // Nodes are matched by Tag, which holds the workspace resource, not by label.
            TreeNode node = Nodes(((TreeView)viewer.Control).Nodes).First(n => n.Tag == file);
            // Children of the file node are its risks, labelled by name in file order, each tagged
            // with a Risk object.
            Assert.Equal(new[] { "Theft", "Loss" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.True(node.Nodes.Cast<TreeNode>().All(n => n.Tag is Risk));

            DoubleClick(file);
            var editor = Assert.IsType<RiskEditor>(Layout.ActiveEditor);
            // The risk editor shows one row per risk in the file: two.
            Assert.Equal(2, Table(editor.Control).TableModel.Rows.Count());
            Layout.CloseEditor(editor, false);
        }

        /// <summary>
        /// Calls the navigator's non-public OpenElement with the file, opening it in its editor.
        /// </summary>
        private static void DoubleClick(IFile file) { typeof(ResourceNavigator).GetMethod("OpenElement", Any).Invoke(ResourceNavigator.Instance, new object[] { file }); }
        private static XPTable.Models.Table Table(Control editorControl) { return Field<XPTable.Models.Table>(editorControl, "table1"); }
        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection n) { return n.Cast<TreeNode>().SelectMany(x => new[] { x }.Concat(Nodes(x.Nodes))); }

        [Fact]
        public void ControlPointEditor_AddEditRemoveSubPoint_SavedToFile()
        {
            IFile file = New(new AddControlPointFile(), "edit.csoxcontrolpoints");
            var editor = Assert.IsType<ControlPointEditor>(Layout.ActiveEditor);
            Control control = editor.Control;
            // As the assertions below show, two presses of the first button give two rows, the
            // second button on row 1 leaves one top-level point, and the third on row 0 adds one
            // sub-point under it.
            Press(control, "toolBarButton1");
            Press(control, "toolBarButton1");
            Table(control).TableModel.Rows[0].Cells[0].Text = "Approval";
            SelectCell(control, 1);
            Press(control, "toolBarButton2");
            SelectCell(control, 0);
            Press(control, "toolBarButton3");
            Assert.True(editor.IsDirty);
            // Saving clears the dirty flag, and the file is then read back from disk to check both
            // levels.
            Layout.SaveEditor(editor, false);
            Assert.False(editor.IsDirty);
            Layout.CloseEditor(editor, false);

            var point = (ControlPoint)Assert.Single(ControlPoint.FromXml(File.ReadAllText(file.URI)).Points);
            Assert.Equal("Approval", point.Name);
            Assert.Equal(point.Id, ((ControlPoint)Assert.Single(point.SubNotes)).ParentId);
        }

        [Fact]
        public void TestEditor_ShowsDocumentation_SelectingIsNoEdit_AddSubTest()
        {
            // The documentation is kept as base64 text of an RTF document, encoded by the manager.
            var note = new StructuredNote { Name = "Walkthrough", Documentation = Manager.base64Encode(@"{\rtf1\ansi Steps to follow\par}") };
            IFile file = Write("walk.csoxtests", StructuredNote.ToXml(new StructuredNoteBag(new ArrayList { note })));
            DoubleClick(file);
            var editor = Assert.IsType<TestPointEditor>(Layout.ActiveEditor);
            // Selecting a row loads its documentation into richTextBox1, and must not mark the
            // editor dirty.
            SelectCell(editor.Control, 0);
            Assert.Contains("Steps to follow", Field<RichTextBox>(editor.Control, "richTextBox1").Text);
            Assert.False(editor.IsDirty);
            Press(editor.Control, "toolBarButton3");
            Assert.True(editor.IsDirty);
            // The editor works on the manager's notes collection, so the sub-note added by the
            // third button is seen there, with its parent id set.
            var read = (StructuredNote)Assert.Single(Manager.WeaknessPoints.Notes);
            Assert.Equal(read.Id, ((StructuredNote)Assert.Single(read.SubNotes)).ParentId);
            var samples = Table(editor.Control).TableModel.Rows[0].Cells[(int)StructuredNoteEditorControl.ColumnNames.NumberOfSamples];
            // A number is parsed into NumberOfSamples: "7" gives 7, while "12a" is not a number
            // and gives 0, with the cell text reset to "0".
            samples.Text = "7";
            Assert.Equal(7, read.NumberOfSamples);
            samples.Text = "12a";
            Assert.Equal(0, read.NumberOfSamples);
            Assert.Equal("0", samples.Text);
            Layout.CloseEditor(editor, false);
        }

        [Fact]
        public void GatedCatalogueEditors_DoNotWriteUnlicensed()
        {
            // The checks below hold only while ProcessColor is not Green, the colour set in the
            // status timer test.
            Assert.NotEqual(Color.Green, Manager.ProcessColor);
            var wizards = new NewFile[] { new AddRiskFile(), new AddRatingFile(), new AddCriteriaFile(), new AddCosoFile(), new AddTestPointFile() };
            var extensions = new[] { ".csoxrisks", ".csoxratings", ".csoxassertions", ".csoxcosos", ".csoxtests" };
            for (int i = 0; i < wizards.Length; i++)
            {
                IFile file = New(wizards[i], "gated" + extensions[i]);
                IEditor editor = Layout.ActiveEditor;
                // Adding a row makes the editor dirty; saving then leaves it dirty and the new
                // file still empty.
                Press(editor.Control, "toolBarButton1");
                Assert.True(editor.IsDirty);
                Layout.SaveEditor(editor, false);
                Assert.True(editor.IsDirty);
                Assert.Equal("", File.ReadAllText(file.URI));
                Layout.CloseEditor(editor, false);
            }
        }

        [Fact]
        public void SetAndRemoveDefault_MakeTheFileTheProjectCatalogue_UsedByViewToolbar()
        {
            // Each call names the set and remove actions, the getter for the project default, the
            // view's toolbar action field and the base name of the copy kept in the plug-in's
            // state location.
            Default<SetDefaultRiskFileAction, RemoveDefaultRiskFileAction>(".csoxrisks", () => Manager.ProjectDefaultRisks.GetDefault(Project), "editRisks", "Risks");
            Default<SetDefaultRatingFileAction, RemoveDefaultRatingFileAction>(".csoxratings", () => Manager.ProjectDefaultRatings.GetDefault(Project), "editEvaluations", "Ratings");
            Default<SetDefaultAssertionFileAction, RemoveDefaultAssertionFileAction>(".csoxassertions", () => Manager.ProjectDefaultAssertions.GetDefault(Project), "editCriteria", "Assertions");
            Default<SetDefaultCosoFileAction, RemoveDefaultCosoFileAction>(".csoxcosos", () => Manager.ProjectDefaultCoso.GetDefault(Project), "editCosos", "COSO Attributes");
            Default<SetDefaultControlPointsFileAction, RemoveDefaultControlPointsFileAction>(".csoxcontrolpoints", () => Manager.ProjectDefaultControlPoint.GetDefault(Project), "editControlPoints", "ControlPoints");
            Default<SetDefaultTestFileAction, RemoveDefaultTestFileAction>(".csoxtests", () => Manager.ProjectDefaulTestPoint.GetDefault(Project), "EditTestPoints", "Tests");
        }

        /// <summary>Set default, then the view's edit action opens that file; Remove default, then it opens the state copy.</summary>
        private static void Default<TSet, TRemove>(string ext, Func<IFile> current, string action, string stateName)
            where TSet : ObjectActionDelegate, new() where TRemove : ObjectActionDelegate, new()
        {
            // An empty file is enough; only which file the toolbar opens is checked.
            IFile file = Write("default" + ext, "");
            Select(file);
            Run<TSet>(file);
            Assert.Same(file, current());
            // With a default set, the view's edit action opens that very file.
            Assert.Equal(file.URI, OpenFromToolbar(action));
            Run<TRemove>(file);
            Assert.Null(current());
            // After removal the action opens the state copy instead, e.g. Risks.csoxrisks under
            // the plug-in's state location.
            Assert.Equal(IOPath.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), stateName + ext), OpenFromToolbar(action));
        }

        private static string OpenFromToolbar(string action)
        {
            // The action opens an editor that becomes the active one; its file path is read and
            // the editor closed without saving, so the next call starts clean.
            Act(action);
            IEditor editor = Layout.ActiveEditor;
            string uri = ((FileEditorInput)editor.EditorInput).File.URI;
            Layout.CloseEditor(editor, false);
            return uri;
        }
    }
}
