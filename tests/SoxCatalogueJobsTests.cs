/*
 * Checks two jobs of the SOX plug-in against its shared ConfigManager: how a new state risk
 * catalogue is seeded, and how the SOX Matrix report lays out a test with sub-tests. The
 * constructor saves the six catalogues as XML and Dispose loads them back, so a test may add to or
 * replace them. Both tests write their files straight into the workspace and reach them through
 * FindProject and FindFile.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Layouts;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.Editors;
using IXTADOR.AM.SOXC.Reports;
using IXTADOR.AM.SOXC.RiskControl;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using IOPath = System.IO.Path;
using GuiAction = IXTADOR.AM.GUI.Actions.Action;
using RuntimePath = IXTADOR.AM.Core.Runtime.Path;

namespace Tests
{
    /// <summary>The plug-in's own risk catalogue in a new state folder, and test / sub-test rows of
    /// the SOX Matrix report. Each test puts the plug-in's six catalogues back.</summary>
    public class SoxCatalogueJobsTests : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static ConfigManager Manager { get { return SOXPlugin.Manager; } }
        private static CommonLayout Layout { get { return GUIPlugin.Workbench.WorkbenchLayout; } }
        /// <summary>
        /// Six XML strings in the order criteria, COSO components, ratings, risks, control points,
        /// test points; Dispose reads them back by index in that same order.
        /// </summary>
        private readonly string[] catalogues;

        public SoxCatalogueJobsTests()
        {
            Assert.NotNull(TestPlatform.Workspace);
            Assert.NotNull(GUIPlugin.Workbench);
            catalogues = new[] { Manager.CriteriaToXml(), Manager.CososToXml(), Manager.RatingsToXml(), Manager.RisksToXml(), Manager.ControlPointsToXml(), Manager.TestPointsToXml() };
        }

        public void Dispose()
        {
            Manager.XmlToCriteria(catalogues[0]);
            Manager.XmlToCosos(catalogues[1]);
            Manager.XmlToRatings(catalogues[2]);
            Manager.XmlToRisks(catalogues[3]);
            Manager.XmlToControlPoints(catalogues[4]);
            Manager.XmlToTestPoints(catalogues[5]);
        }

        private static string[] Names(RiskBag bag) { return bag.list.Cast<Risk>().Select(r => r.RiskName).ToArray(); }

        [Fact]
        public void NewStateRiskCatalogue_StartsFromTheBuiltInTen_NotFromARiskFileOpenedBefore()
        {
            string state = IOPath.Combine(SOXPlugin.Instance.StateLocation.ToOSString(), "Risks.csoxrisks");
            // The state file is read before it is deleted and written back in finally; when there
            // was none to begin with, nothing is restored and the file this test makes stays.
            string saved = File.Exists(state) ? File.ReadAllText(state) : null;
            File.Delete(state);
            // a project the SOX plug-in has not seen yet, holding its own risk file
            string name = "Fresh" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(IOPath.Combine(TestPlatform.Workspace, name));
            File.WriteAllText(IOPath.Combine(TestPlatform.Workspace, name, "own.csoxrisks"),
                Risk.ToXml(new RiskBag(new ArrayList { new Risk(7, "Seven", "a"), new Risk(8, "Eight", "b") })));
            IFile file = ResourcesPlugin.Workspace.FindProject(name).FindFile("own.csoxrisks");
            try
            {
                // Opening through the navigator's private OpenElement must show the risk editor
                // and load the file's two risks into the manager.
                typeof(ResourceNavigator).GetMethod("OpenElement", Any).Invoke(ResourceNavigator.Instance, new object[] { file });
                Assert.IsType<RiskEditor>(Layout.ActiveEditor);
                Assert.Equal(new[] { "Seven", "Eight" }, Names(Manager.Risks));

                // With the SOX view shown and the navigator made active on the risk file, the
                // state file must exist and hold the ten built-in risks, not Seven and Eight.
                Layout.ShowView("IXTADOR.AM.SOXC.Views.SOXView");
                typeof(CommonLayout).GetMethod("SetActivePart", Any).Invoke(Layout, new object[] { ResourceNavigator.Instance });
                ResourceNavigator.Instance.Viewer.Refresh();
                ResourceNavigator.Instance.Viewer.Selection = new StructuredSelection(file);

                // Built-in names come from the format message filled with 0 to 9; they must match
                // in order both on disk and in the manager.
                string[] builtIn = Enumerable.Range(0, 10).Select(i => string.Format(SOXPlugin.Message.GetString("Message.RisknameFormat"), i)).ToArray();
                Assert.Equal(builtIn, Names(Risk.FromXml(File.ReadAllText(state))));
                Assert.Equal(builtIn, Names(Manager.Risks));
            }
            finally
            {
                Layout.CloseEditor(Layout.ActiveEditor, false);
                if (saved != null)
                    File.WriteAllText(state, saved);
            }
        }

        [Fact]
        public void SoxMatrixReport_TestWithTwoSubTests_TestOnItsRow_EachSubTestOnItsOwnRowUnderSubTest()
        {
            File.WriteAllText(IOPath.Combine(TestPlatform.ProjectFolder, "subtests.model"),
                "<model><diagram id=\"1\" name=\"Payments\"><pool id=\"2\" name=\"Company\"><lane id=\"3\" name=\"Desk\">" +
                "<task id=\"4\" name=\"Pay\"/></lane></pool></diagram></model>");
            IFile file = ResourcesPlugin.Workspace.FindProject("Project").FindFile(new RuntimePath("subtests.model"));
            // Opening through its structured file type manager loads the model tree, which
            // FindByID needs below.
            ResourcesPlugin.StructuredFileTypeManager.GetManager(file).Open(file, null);
            var test = new StructuredNote { Name = "Check approvals", Code = "T-1" };
            // Each sub-test is created with the test as its parent, giving the test two children
            // in this order.
            new StructuredNote(test) { Name = "Check signatures", Code = "T-1a" };
            new StructuredNote(test) { Name = "Check amounts", Code = "T-1b" };
            var cp = new ControlPoint { Name = "Dual signature" };
            // Links go by Id: risk to control point to test, and below the task's bag to the risk,
            // so the report can follow them from the activity down to the sub-tests.
            cp.Tests.Add(test.Id);
            var risk = new Risk(4712, "Fraud", "Payment without approval");
            risk.ControlPoints.Add(cp.Id);
            Manager.WeaknessPoints.Notes.Add(test);
            Manager.ControlPoints.Points.Add(cp);
            Manager.Risks.list.Add(risk);

            SOXBag bag = SOXManager.BagFromHostObject((BPD_Base)ModelFileManager.GetTree(file).FindByID("4")[0]);
            bag.ActivityDefinition = "Pays approved invoices";
            bag.Risks.Add(new RiskInstance(risk));
            Assert.True(SOXManager.BagToHostObject(bag));

            string path = IOPath.Combine(TestPlatform.ProjectFolder, "subtests_Payments_SOX_Matrix.xls");
            File.Delete(path);
            var action = new GuiAction();
            var report = new SOXReportXLWorkbenchAction();
            report.SelectionChanged(action, new StructuredSelection(file));
            report.Run(action);
            ISheet sheet;
            using (var fs = File.OpenRead(path))
                sheet = new HSSFWorkbook(fs).GetSheetAt(0);

            // Row and column are 1-based, turned into NPOI's 0-based GetRow and GetCell; a missing
            // cell reads as empty.
            Func<int, int, string> text = (row, col) => { ICell c = sheet.GetRow(row - 1).GetCell(col - 1); return c == null ? "" : c.StringCellValue; };
            // Columns are found by their header text in row 3, so the checks do not depend on how
            // many assertion or COSO columns come before them.
            Func<string, int> column = key => Enumerable.Range(1, sheet.GetRow(2).LastCellNum).First(c => text(3, c) == SOXPlugin.Message.GetString(key));
            int testName = column("Message.Test"), subTest = column("Message.SubTest");
            // rows: 4 diagram, 5 pool, 6 lane, 7 risk with its control point and test, 8-9 sub-tests, 10 the task
            Assert.Equal(new[] { "Fraud", "Check approvals", "T-1", "" }, new[] { 8, testName, testName + 1, subTest }.Select(c => text(7, c)));
            Assert.Equal(new[] { "", "T-1a", "Check signatures" }, new[] { testName, testName + 1, subTest }.Select(c => text(8, c)));
            Assert.Equal(new[] { "", "T-1b", "Check amounts" }, new[] { testName, testName + 1, subTest }.Select(c => text(9, c)));
            Assert.Equal("Pays approved invoices", text(10, 4));
            // LastRowNum is 0-based, so 9 means the task's row 10 is the last.
            Assert.Equal(9, sheet.LastRowNum);
        }
    }
}
