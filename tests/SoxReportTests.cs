/*
 * Builds small process models as .model files and checks the SOX Matrix and RACI reports, read
 * back with NPOI, along with the SOX preference page and the SOX, RACI and SOXCOSO property
 * prefixes. A model file is written and its tree loaded, SOX data is written onto chosen elements,
 * and catalogue entries are added to the shared manager together with an action that removes them
 * again. Each report runs as the host runs it and its first sheet is read with 1-based row and
 * column numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Preferences;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.Reports;
using IXTADOR.AM.SOXC.RiskControl;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using GuiAction = IXTADOR.AM.GUI.Actions.Action;
using RuntimePath = IXTADOR.AM.Core.Runtime.Path;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>SOX Matrix and RACI reports (workbench actions), the SOX preference page and the SOX
    /// property prefixes, on a .model file whose activities carry SOX data.</summary>
    public class SoxReportTests
    {
        /// <summary>
        /// Preference section that holds the SOX settings; the page test reads its keys and resets
        /// them under it.
        /// </summary>
        private const string Section = "IXTADOR.AM.SOXC.Preferences";
        private static ConfigManager Manager { get { return SOXPlugin.Manager; } }

        public SoxReportTests() { Assert.NotNull(TestPlatform.Workspace); }

        /// <summary>A model: Finance/Clerk units, diagram Payments, pool Company or the given name (Finance), lane Desk
        /// (Clerk) with the given tasks (ids 4, 5, ...).</summary>
        private static BPMNTree Model(string name, int tasks, bool units = true, string pool = "Company")
        {
            // Task ids start at 4 because diagram, pool and lane take 1 to 3; with tasks = 2 this
            // gives Task 1 as id 4 and Task 2 as id 5.
            string body = string.Concat(Enumerable.Range(0, tasks).Select(i => "<task id=\"" + (4 + i) + "\" name=\"Task " + (i + 1) + "\"/>"));
            // With units false the Finance department and Clerk role are left out, while the pool
            // and lane still carry their units attributes.
            File.WriteAllText(System.IO.Path.Combine(TestPlatform.ProjectFolder, name),
                "<model>" + (units ? "<department id=\"D1\" name=\"Finance\"><role id=\"R1\" name=\"Clerk\"/></department>" : "") +
                "<diagram id=\"1\" name=\"Payments\"><pool id=\"2\" name=\"" + pool + "\" units=\"D1\"><lane id=\"3\" name=\"Desk\" units=\"R1\">" +
                body + "</lane></pool></diagram></model>");
            IFile file = ResourcesPlugin.Workspace.FindProject("Project").FindFile(new RuntimePath(name));
            ResourcesPlugin.StructuredFileTypeManager.GetManager(file).Open(file, null);
            return ModelFileManager.GetTree(file);
        }

        private static BPD_Base Find(BPMNTree tree, string id) { return (BPD_Base)tree.FindByID(id)[0]; }

        /// <summary>Connects SOX data to the element as the SOX view's Apply does.</summary>
        private static SOXBag Connect(BPD_Base element, string definition, Risk risk)
        {
            SOXBag bag = SOXManager.BagFromHostObject(element);
            bag.ActivityDefinition = definition;
            // Evaluation 7 and the seven role names are fixed values that the report and prefix
            // checks look for.
            bag.Evaluation = 7;
            bag.Responsible = "Ann"; bag.Accountable = "Bob"; bag.Consulted = "Cy"; bag.Informed = "Di";
            bag.Supportive = "Ed"; bag.Verifies = "Flo"; bag.Signs = "Gus";
            if (risk != null)
                bag.Risks.Add(new RiskInstance(risk));
            // The bag is written back onto the element and the write must report success.
            Assert.True(SOXManager.BagToHostObject(bag));
            return bag;
        }

        /// <summary>A risk with the second default assertion, a control point with the third default
        /// COSO component and a test, put into the loaded catalogues; undone by the returned action.</summary>
        private static System.Action Catalogue(out Risk risk, out ControlPoint cp, out StructuredNote test)
        {
            test = new StructuredNote { Name = "Check approvals", Code = "T-1", NumberOfSamples = 25 };
            cp = new ControlPoint { Name = "Dual signature", Code = "CP-1" };
            // List indexes pick the third COSO component and the second assertion; the matrix test
            // expects its marks at offsets 2 and 1 of those column groups.
            cp.Cosos.Add(((SOXAssertion)Manager.Cosos.list[2]).Id);
            cp.Tests.Add(test.Id);
            risk = new Risk(4711, "Fraud", "Payment without approval");
            risk.Assertions.Add(((SOXAssertion)Manager.Criteria.list[1]).Id);
            risk.ControlPoints.Add(cp.Id);
            Manager.WeaknessPoints.Notes.Add(test);
            Manager.ControlPoints.Points.Add(cp);
            Manager.Risks.list.Add(risk);
            // Copied into object locals because a lambda cannot capture out parameters; the
            // returned action removes each item from its catalogue.
            object r = risk, c = cp, t = test;
            return () => { Manager.Risks.list.Remove(r); Manager.ControlPoints.Points.Remove(c); Manager.WeaknessPoints.Notes.Remove(t); };
        }

        /// <summary>Runs a workbench action as the host does: selection, then Run; returns the sheet
        /// the report wrote (read back with NPOI).</summary>
        private static ISheet RunReport<T>(object selected, string fileName) where T : WorkbenchActionDelegate, new()
        {
            string path = System.IO.Path.Combine(TestPlatform.ProjectFolder, fileName);
            File.Delete(path);
            // The log count is taken before the run, so any entry the report logs fails the test.
            int logged = Platform.LogEntries.Count;
            var action = new GuiAction();
            var report = new T();
            report.SelectionChanged(action, new StructuredSelection(selected));
            // The selection alone must enable the action before it is run.
            Assert.True(action.Enabled);
            report.Run(action);
            Assert.Equal(logged, Platform.LogEntries.Count);
            Assert.True(File.Exists(path), path);
            using (var fs = File.OpenRead(path))
                return new HSSFWorkbook(fs).GetSheetAt(0);
        }

        private static string Text(ISheet sheet, int row, int col)
        {
            ICell cell = sheet.GetRow(row - 1) == null ? null : sheet.GetRow(row - 1).GetCell(col - 1);
            // A missing row or cell reads as empty; a numeric cell comes back as its number's
            // text, so 4711 reads "4711".
            return cell == null ? "" : cell.CellType == CellType.Numeric ? cell.NumericCellValue.ToString() : cell.StringCellValue;
        }

        private static int Column(ISheet sheet, int row, string text)
        {
            // First 1-based column in the given row whose text equals the one wanted; First throws
            // when there is none.
            return Enumerable.Range(1, sheet.GetRow(row - 1).LastCellNum).First(c => Text(sheet, row, c) == text);
        }

        [Fact]
        public void SoxMatrixReport_OnModelFile_WritesHeadersBreaksRisksControlsTestsAndRating()
        {
            BPMNTree tree = Model("rptmatrix.model", 2);
            System.Action undo = Catalogue(out Risk risk, out ControlPoint cp, out StructuredNote test);
            try
            {
                Connect(Find(tree, "4"), "Pays approved invoices", risk);
                IFile file = ResourcesPlugin.Workspace.FindProject("Project").FindFile(new RuntimePath("rptmatrix.model"));
                ISheet sheet = RunReport<SOXReportXLWorkbenchAction>(file, "rptmatrix_Payments_SOX_Matrix.xls");

                Assert.Equal("SOX_Matrix", sheet.SheetName);
                Assert.Equal(SOXPlugin.Message.GetString("Message.ProcessContext"), Text(sheet, 1, 1));
                string mark = SOXPlugin.Message.GetString("BlackDot");
                // one column per assertion and per COSO component; the marks sit under their own header
                int assertions = Column(sheet, 3, ((SOXAssertion)Manager.Criteria.list[0]).Criteria);
                int cosos = Column(sheet, 3, ((SOXAssertion)Manager.Cosos.list[0]).Criteria);
                Assert.Equal(12, assertions);
                Assert.Equal(assertions + Manager.Criteria.list.Count, cosos);
                ICellStyle vertical = sheet.GetRow(2).GetCell(assertions - 1).CellStyle;
                Assert.True(vertical.Rotation == 90 && vertical.GetFont(sheet.Workbook).IsBold);
                // Rows 4 to 6 are the breaks for diagram, pool and lane, each one column further
                // in; pool and lane show their units as Finance and Finance/Clerk.
                Assert.Equal(new[] { "Payments", "", "" }, new[] { 1, 2, 3 }.Select(c => Text(sheet, 4, c)));
                Assert.Equal("Finance", Text(sheet, 5, 2));
                Assert.Equal("Finance/Clerk", Text(sheet, 6, 3));
                // Row 7 is the risk: its number and name in columns 7 and 8, with marks only under
                // the second assertion and the third COSO component.
                Assert.Equal(new[] { "4711", "Fraud" }, new[] { 7, 8 }.Select(c => Text(sheet, 7, c)));
                for (int i = 0; i < Manager.Criteria.list.Count; i++)
                    Assert.Equal(i == 1 ? mark : "", Text(sheet, 7, assertions + i));
                for (int i = 0; i < Manager.Cosos.list.Count; i++)
                    Assert.Equal(i == 2 ? mark : "", Text(sheet, 7, cosos + i));
                IRow row7 = sheet.GetRow(6);
                string[] cells = row7.Cells.Select(c => c.CellType == CellType.String ? c.StringCellValue : "").ToArray();
                Assert.Contains("Dual signature", cells);
                Assert.Contains("Check approvals", cells);
                // The sample count of 25 is looked for as text among the row's string cells.
                Assert.Contains("25", cells);
                // the element's own row: definition, rating, evaluation
                Assert.Equal("Pays approved invoices", Text(sheet, 8, 4));
                Assert.Equal(SOXPlugin.Message.GetString("Enum.ComplianceRatings.Meet"), Text(sheet, 8, 5));
                Assert.Equal("7", Text(sheet, 8, 6));
                // LastRowNum is 0-based: 7 means row 8, the task's own row, is the last, so the
                // second task, which has no SOX data, gets no row.
                Assert.Equal(7, sheet.LastRowNum);
            }
            finally { undo(); }
        }

        [Fact]
        public void RaciReport_OnActivity_WritesOneRowPerActivityWithRoles_ClampedWhenUnlicensed()
        {
            BPMNTree tree = Model("rptraci.model", 20);
            Connect(Find(tree, "4"), "Pays approved invoices", null);
            // A report on one activity names its file after the task with the space replaced: Task
            // 1 gives rptraci_Task_1_RACI.xls.
            ISheet one = RunReport<RACIDumpAction>(Find(tree, "4"), "rptraci_Task_1_RACI.xls");
            Assert.Equal(SOXPlugin.Message.GetString("RACI.Signs"), Text(one, 1, 12));
            Assert.Equal(new[] { "Payments", "Payments/Company/Desk/Task 1", "Finance/Clerk", "Task 1", "Pays approved invoices",
                "Ann", "Bob", "Cy", "Di", "Ed", "Flo", "Gus" }, Enumerable.Range(1, 12).Select(c => Text(one, 2, c)));
            Assert.Equal(1, one.LastRowNum);
            // columns are fitted to the data rows, not only to the headings
            Assert.True(one.GetColumnWidth(1) >= "Payments/Company/Desk/Task 1".Length * 256);

            // unlicensed (the stand-ins find no licence): rows past 16 overwrite row 16, "TRIAL MODE" at row 18
            Assert.NotEqual(Color.Green, Manager.ProcessColor);
            for (int i = 1; i < 20; i++)
                Connect(Find(tree, (4 + i).ToString()), "Step " + (i + 1), null);
            // Selecting the diagram, id 1, reports all twenty activities.
            ISheet all = RunReport<RACIDumpAction>(Find(tree, "1"), "rptraci_Payments_RACI.xls");
            // Rows 2 to 15 hold Task 1 to 14; Tasks 15 to 20 are all written onto row 16, so the
            // last, Task 20, stays there, row 17 is empty and row 18 holds the notice, giving
            // LastRowNum 17.
            Assert.Equal("Task 14", Text(all, 15, 4));
            Assert.Equal("Task 20", Text(all, 16, 4));
            Assert.Equal("", Text(all, 17, 4));
            Assert.Equal("TRIAL MODE", Text(all, 18, 3));
            Assert.Equal(17, all.LastRowNum);
        }

        [Fact]
        public void SoxPreferencesPage_SavesSettings_UsedByNextReport()
        {
            string saved = null;
            var font = new Font("Courier New", 10);
            WithDialog(dialog =>
            {
                var list = dialog.Controls.OfType<ListBox>().Single();
                // The page is picked in the dialog's list by its title, then its property grid is
                // found by the type of its parent control.
                list.SelectedIndex = list.Items.IndexOf("SOX Inspector");
                var grid = Descendants(dialog).OfType<PropertyGrid>().Single(g => g.Parent is IXTADOR.AM.SOXC.Preferences.SOXPreferencesControl);
                // Settings are changed on the grid's selected object rather than through its rows;
                // Accept then stores them.
                var prefs = (IXTADOR.AM.SOXC.Preferences.PreferencesContainer)grid.SelectedObject;
                prefs.HeaderRowHeight = 50;
                prefs.PoolBreakColor = Color.Orange;
                prefs.CellFont = font;
                ((Button)dialog.AcceptButton).PerformClick();
                // Set only once Accept has run without throwing, so the assertion below shows the
                // answer ran to its end.
                saved = "ok";
            }, () => { using (var dialog = new PreferencesDialog()) dialog.ShowDialog(); });
            Assert.Equal("ok", saved);
            // Stored as text: the height as "50" and the colour by its name.
            Assert.Equal("50", GUIPlugin.Workbench.Preferences.GetValue(Section, "HeaderRowHeight", ""));
            Assert.Equal("Orange", GUIPlugin.Workbench.Preferences.GetValue(Section, "PoolBreakColor", ""));

            // This model has no units, so the pool break shows the diagram and pool names instead
            // of a department.
            BPMNTree tree = Model("rptprefs.model", 1, false);
            Connect(Find(tree, "4"), "Pays approved invoices", null);
            ISheet sheet = RunReport<SOXReportXLWorkbenchAction>(Find(tree, "1"), "rptprefs_Payments_SOX_Matrix.xls");
            Assert.Equal(50, sheet.GetRow(0).HeightInPoints);
            Assert.Equal("Payments/Company", Text(sheet, 5, 2)); // no org structure: the pool's own name
            ICellStyle pool = sheet.GetRow(4).GetCell(1).CellStyle;
            // The fill colour index is looked up in the workbook's custom palette and compared
            // with orange as RGB bytes.
            var color = ((HSSFWorkbook)sheet.Workbook).GetCustomPalette().GetColor(pool.FillForegroundColor).RGB;
            Assert.Equal(new byte[] { Color.Orange.R, Color.Orange.G, Color.Orange.B }, color);
            Assert.Equal(font.Name, pool.GetFont(sheet.Workbook).FontName);

            // a font cleared on the page is saved as "": both reports keep their own fonts and write their rows
            GUIPlugin.Workbench.Preferences.SetValue(Section, "HeaderFont", "");
            GUIPlugin.Workbench.Preferences.SetValue(Section, "CellFont", "");
            ISheet matrix = RunReport<SOXReportXLWorkbenchAction>(Find(tree, "1"), "rptprefs_Payments_SOX_Matrix.xls");
            Assert.Equal("Pays approved invoices", Text(matrix, 7, 4));
            ISheet raci = RunReport<RACIDumpAction>(Find(tree, "1"), "rptprefs_Payments_RACI.xls");
            Assert.Equal(new[] { "Task 1", "Pays approved invoices" }, new[] { 4, 5 }.Select(c => Text(raci, 2, c)));
            // Each changed key is set to null at the end so that later reports do not see these
            // values.
            foreach (string key in new[] { "HeaderRowHeight", "PoolBreakColor", "CellFont", "HeaderFont" })
                GUIPlugin.Workbench.Preferences.SetValue(Section, key, null);
        }

        [Fact]
        public void RaciReport_OnPoolNamedWithSlash_WritesFileInProjectFolderWithoutTheSlash()
        {
            BPMNTree tree = Model("rptslash.model", 1, true, "Orders/Returns");
            Connect(Find(tree, "4"), "Pays approved invoices", null);
            // The slash is dropped from the file name, Orders/Returns giving OrdersReturns, but
            // kept in the path column.
            ISheet sheet = RunReport<RACIDumpAction>(Find(tree, "2"), "rptslash_OrdersReturns_RACI.xls");
            Assert.Equal("Payments/Orders/Returns/Desk/Task 1", Text(sheet, 2, 2));
        }

        [Fact]
        public void SoxRaciCosoPrefixes_GiveElementAndCatalogueValues()
        {
            // The SOXCOSO prefix must be registered before its values are asked for.
            Assert.Contains("SOXCOSO", PropertiesManager.Instance.GetVariablesPrefixes());
            BPMNTree tree = Model("rptprefix.model", 1);
            System.Action undo = Catalogue(out Risk risk, out ControlPoint cp, out StructuredNote test);
            try
            {
                BPD_Base task = Find(tree, "4");
                Connect(task, "Pays approved invoices", risk);
                // Values are read by a prefix path with * in the middle: SOX and RACI ones from
                // the task, SOXCOSO ones from the risk or control point itself.
                Assert.Equal(new[] { "Fraud" }, (string[])PropertiesManager.Instance.GetValue(null, "SOX.*.Risks.Names", task));
                Assert.Equal("Pays approved invoices", PropertiesManager.Instance.GetValue(null, "SOX.*.ActivityDefinition", task));
                Assert.Equal("Ann", PropertiesManager.Instance.GetValue(null, "RACI.*.Responsible", task));
                // The risk's only assertion is the second default one, so its name list holds that
                // single criteria text.
                Assert.Equal(new[] { ((SOXAssertion)Manager.Criteria.list[1]).Criteria },
                    ((IEnumerable<string>)PropertiesManager.Instance.GetValue(null, "SOXCOSO.*.Assertions.Names", risk)).ToArray());
                Assert.Equal(new[] { "Check approvals" }, (string[])PropertiesManager.Instance.GetValue(null, "SOXCOSO.*.Tests.Names", cp));
                Assert.Equal("CP-1", PropertiesManager.Instance.GetValue(null, "SOXCOSO.*.Code", cp));
            }
            finally { undo(); }
        }

        private static IEnumerable<Control> Descendants(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in Descendants(child))
                    yield return d;
            }
        }

    }
}
