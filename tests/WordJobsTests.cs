/*
 * Runs Word import and export the way the host runs them, with editors, dialogs, undo and menus.
 * Word files are built by MakeWord from a short prefix notation and read back by ReadWord as
 * "style|text" strings, which is the form most expectations take. Import tests cover the wizard,
 * adding to an open file, undo and redo, and disposal of the conversion editor. Export tests cover
 * element choice and order, template variables, images, linked documents, project data, error
 * reporting, saved presets and the unlicensed size limit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.GUI.Plugin;
using Xunit;
using Word = Microsoft.Office.Interop.Word;
using IOPath = System.IO.Path;
using RuntimePath = IXTADOR.AM.Core.Runtime.Path;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>Word import (new-file wizard, navigator action) and Word export (ExportDoc with its
    /// options dialog), run as the host runs them; Word files are made and read back through the
    /// Word stand-in.</summary>
    public class WordJobsTests
    {
        /// <summary>
        /// NewFile opens each file in this editor, so these tests work on files that are already
        /// open in the GUI.
        /// </summary>
        private const string FileEditorId = "IXTADOR.AM.GUI.Documentation.DocumentationFileEditor";
        private static IProject Project { get { return ResourcesPlugin.Workspace.FindProject("Project"); } }
        private static readonly object M = Type.Missing;

        public WordJobsTests() { Assert.NotNull(TestPlatform.Workspace); }

        private static string InProject(string name) { return IOPath.Combine(TestPlatform.ProjectFolder, name); }

        /// <summary>Writes a Word file; "2:Text" is a Heading 2 paragraph, other entries are body text.</summary>
        private static string MakeWord(string path, params string[] paragraphs)
        {
            object m = M, name = path;
            Word.Document doc = new Word.ApplicationClass().Documents.Add(ref m, ref m, ref m, ref m);
            doc.Content.Text = string.Join("\r", paragraphs.Select(p => p.Length > 1 && p[1] == ':' ? p.Substring(2) : p));
            for (int i = 0; i < paragraphs.Length; i++)
                if (paragraphs[i].Length > 1 && paragraphs[i][1] == ':')
                    doc.Paragraphs[i + 1].Style = "Heading " + paragraphs[i][0];
            doc.SaveAs(ref name, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
            return path;
        }

        /// <summary>The paragraphs of a Word file as the stand-in reads it back: "style|text".</summary>
        private static string[] ReadWord(string path)
        {
            object m = M, name = path, f = false;
            // False goes to the second and twelfth arguments, ConfirmConversions and Visible in
            // Word's Open signature.
            Word.Document doc = new Word.ApplicationClass().Documents.Open(ref name, ref f, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref f, ref m, ref m, ref m, ref m);
            // The trailing \r is trimmed from each paragraph; a paragraph with no text then ends
            // in the bar and is dropped, so empty paragraphs never appear in expectations.
            return doc.Paragraphs.Cast<Word.Paragraph>().Select(p => ((Word.Style)p.Style).NameLocal + "|" + p.Range.Text.TrimEnd('\r'))
                .Where(s => !s.EndsWith("|")).ToArray();
        }

        private static IFile NewFile(string name)
        {
            var file = (IFile)new AddDocumentationFile().Create(Project.RootFolder, InProject(name));
            GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(new FileEditorInput(file), FileEditorId);
            return file;
        }

        private static DocumentationRoot Root(IFile file) { return DocumentationFileManager.GetRoot(file); }
        private static string[] Names(DocumentationContainer c) { return c.Children.Select(e => e.Name).ToArray(); }
        private static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

        /// <summary>Answers the Open File dialog with the given file.</summary>
        private static void Choose(Form f, string path)
        {
            // Fills the first editable combo box among all nested controls with the path, then
            // presses the dialog's accept button.
            f.Controls.Cast<Control>().SelectMany(All).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)f.AcceptButton).PerformClick();
        }

        /// <summary>
        /// Matched by type name; tests compare the array taken before a job with the one taken
        /// after to find dialogs the job opened.
        /// </summary>
        private static Form[] ErrorsDialogs() { return Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "ErrorsDialog").ToArray(); }

        private static IEnumerable<Control> All(Control c) { return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All)); }

        [Fact]
        public void ImportWordDocument_Wizard_HeadingsBecomeSections_StartAndMissingHeadingSections()
        {
            // Text before the first heading has no section to go into, and the jump from level 1
            // to level 3 skips level 2, so this input exercises both cases the importer must fill
            // in.
            string word = MakeWord(InProject("import1.docx"), "Before any heading", "1:Chapter", "Chapter text", "3:Deep", "Deep text", "1:Second", "Second text");
            IFile file = null;
            WithDialog(f => Choose(f, word), () => file = (IFile)new ImportWordDocument().Create(Project.RootFolder, InProject("imported.documentation")));
            DocumentationRoot root = Root(file);
            // The leading body text lands in a section named "Start Section", placed ahead of the
            // headings.
            Assert.Equal(new[] { "Start Section", "Chapter", "Second" }, Names(root));
            var sections = root.Children.Cast<DocumentationSection>().ToArray();
            Assert.Contains("Before any heading", sections[0].Description);
            Assert.Contains("Chapter text", sections[1].Description);
            Assert.DoesNotContain("Deep text", sections[1].Description);
            // The skipped level 2 becomes one filler section under Chapter, named after the
            // missing level and marked not to export its name; Deep and its text sit inside it.
            var missing = (DocumentationSection)Assert.Single(sections[1].Children);
            Assert.Equal("Heading level 2", missing.Name);
            Assert.False(missing.ExportName);
            var deep = (DocumentationSection)Assert.Single(missing.Children);
            Assert.Equal("Deep", deep.Name);
            Assert.Contains("Deep text", deep.Description);
            // Section descriptions are stored as RTF.
            Assert.StartsWith(@"{\rtf", sections[2].Description);
        }

        [Fact]
        public void ImportWordDocument_FileSaveWritesTheImportedSections()
        {
            Assert.NotNull(GUIPlugin.Workbench);
            string word = MakeWord(InProject("import3.docx"), "1:Imported chapter", "Chapter text");
            IFile file = null;
            // Closing every editor and making the navigator the active part through the private
            // SetActivePart means File > Save acts on the navigator selection rather than on an
            // editor.
            foreach (IEditor open in GUIPlugin.Workbench.WorkbenchLayout.Editors)
                GUIPlugin.Workbench.WorkbenchLayout.CloseEditor(open, false);
            typeof(IXTADOR.AM.GUI.Layouts.CommonLayout).GetMethod("SetActivePart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GUIPlugin.Workbench.WorkbenchLayout, new object[] { ResourceNavigator.Instance });
            WithDialog(f => Choose(f, word), () => file = (IFile)new ImportWordDocument().Create(Project.RootFolder, InProject("importsave.documentation")));
            ResourceNavigator.Instance.Viewer.Selection = new StructuredSelection(file);
            ClickMenu("File", "Save");
            // The file on disk must hold the imported heading after the ordinary Save command.
            Assert.Contains("Imported chapter", File.ReadAllText(file.URI));
        }

        [Fact]
        public void NewContentFromWordFile_AddsSectionsToOpenFile_UndoRedoKeepOrder()
        {
            IFile file = NewFile("addword.documentation");
            Root(file).Add(new DocumentationSection("Existing"));
            string word = MakeWord(InProject("import2.docx"), "1:A", "a text", "1:B", "2:B1", "b1 text", "1:C");
            // B1 is a Heading 2 under B, so it nests as B's child, and C returns to level 1 after
            // it.
            WithDialog(f => Choose(f, word), () => Run<NewContentFromWordFile>(file));
            Assert.Equal(new[] { "Existing", "A", "B", "C" }, Names(Root(file)));
            Assert.Equal(new[] { "B1" }, Names((DocumentationContainer)Root(file).Children[2]));
            Assert.Contains("b1 text", ((DocumentationSection)((DocumentationContainer)Root(file).Children[2]).Children[0]).Description);
            // The whole import is a single undo step: one undo removes A, B and C together, and
            // one redo restores them in order.
            UndoStackUtility.Instance.Undo();
            Assert.Equal(new[] { "Existing" }, Names(Root(file)));
            UndoStackUtility.Instance.Redo();
            Assert.Equal(new[] { "Existing", "A", "B", "C" }, Names(Root(file)));
        }

        [Fact]
        public void NewContentFromWordFile_DisposesTheControlOfItsConversionEditorWhenItCloses()
        {
            IFile file = NewFile("disposeword.documentation");
            string word = MakeWord(InProject("import4.docx"), "1:A", "a text");
            // EditorTabs is private; each tab added while the job runs carries its editor in Tag,
            // which is how the editor's control is captured.
            var tabs = Field<TabControl>(GUIPlugin.Workbench.WorkbenchLayout, "EditorTabs");
            var opened = new List<Control>();
            ControlEventHandler added = (s, e) => opened.Add(((IEditor)e.Control.Tag).Control);
            tabs.ControlAdded += added;
            try { WithDialog(f => Choose(f, word), () => Run<NewContentFromWordFile>(file)); }
            finally { tabs.ControlAdded -= added; }
            // The job opens exactly one editor, an RtfControl, and when it closes that control and
            // every nested control must be disposed.
            Assert.IsType<RtfControl>(Assert.Single(opened));
            Assert.True(opened[0].IsDisposed);
            Assert.True(All(opened[0]).All(c => c.IsDisposed));
        }

        /// <summary>A mapping file in the gallery whose Task doclet is a Word file with a heading and text.</summary>
        private static GalleryMappingFile MappingFileWithTaskDoclet()
        {
            Assert.NotNull(GalleryRoot.Instance);
            // A random six-character suffix keeps mapping file names apart in the gallery that all
            // tests share.
            string name = "Export" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".mapping";
            var add = new AddMappingFileTransaction("Add", GalleryRoot.MappingFilesFolder, name);
            add.Do();
            var mappingFile = (GalleryMappingFile)add.TargetObject;
            string doclet = MakeWord(GalleryRoot.DocletsFolder.Location.Append(name + ".docx").ToOSString(), "1:Task doclet", "Doclet body");
            // Maps the type Task to the doclet file, so each Task object listed in project data is
            // exported as that doclet.
            new AddNewMappingTransaction("Map", "Task", new RuntimePath(doclet), mappingFile).Do();
            return mappingFile;
        }

        /// <summary>A file with a template, sections, an image, a linked document and project data.</summary>
        private static IFile ExportSample(string name)
        {
            // The model holds tasks 4 and 5, which the project data below points at by XPath.
            File.WriteAllText(InProject("wordexport.model"), "<model><diagram id=\"1\" name=\"Orders\"><task id=\"4\" name=\"Check\"/><task id=\"5\" name=\"Ship\"/></diagram></model>");
            IFile file = NewFile(name);
            DocumentationRoot root = Root(file);
            // The template uses %%...%% variables: FileName is filled from the documentation
            // file's name, and Owner is given a value in the export dialog.
            string template = MakeWord(InProject(name + ".dotx"), "File %%System.*.FileName%% by %%Custom.*.Owner%%");
            root.Add(new DocumentationLink("Template", new RuntimePath(template)));
            // %%Content.*.Name%% is expected to resolve to the section's own name, giving "Intro
            // body of Intro".
            var intro = new DocumentationSection("Intro") { Description = @"{\rtf1\ansi Intro body of %%Content.*.Name%%\par}" };
            root.Add(intro);
            intro.Add(new DocumentationSection("Details") { Description = @"{\rtf1\ansi Details body\par}" });
            root.Add(new DocumentationSection("Skipped") { Description = @"{\rtf1\ansi Not exported\par}" });
            string image = InProject(name + ".png");
            // A 4x4 PNG is enough to give the Picture link a real image file.
            using (var bitmap = new Bitmap(4, 4)) bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
            intro.Add(new DocumentationLink("Picture", new RuntimePath(image)));
            root.Add(new DocumentationLink("Linked", new RuntimePath(MakeWord(InProject(name + ".docx"), "1:Linked heading", "Linked text"))));
            var data = new DocumentationProjectData(root, "Tasks", MappingFileWithTaskDoclet());
            root.Add(data);
            // Both objects are tasks, so the Task doclet is expected twice in the export.
            data.ObjectPaths = new[] { "/wordexport.model//[@ID='4']", "/wordexport.model//[@ID='5']" };
            return file;
        }

        [Fact]
        public void ExportDoc_WritesChosenElementsInOrder_TemplateVariables_Images_LinkedDocuments_ProjectData()
        {
            IFile file = ExportSample("export.documentation");
            string target = InProject("export.docx");
            // Errors dialogs already open are recorded so the final check can show the export
            // opened none.
            Form[] before = ErrorsDialogs();
            WithDialog(f =>
            {
                var dialog = Assert.IsType<ExportDocumentationOptions>(f);
                Field<TextBox>(dialog, "tbxDestinationFile").Text = target;
                // Only the Owner row gets a value; FileName keeps the value the dialog filled in.
                foreach (XPTable.Models.Row row in Field<XPTable.Models.Table>(dialog, "tableVariableList").TableModel.Rows)
                    if (row.Cells[0].Text == "Custom.*.Owner") row.Cells[1].Text = "Ann";
                // Unchecking Skipped in the tree leaves that section out of the export.
                Field<TreeView>(dialog, "partialTreeView").Nodes.Cast<TreeNode>().First(n => n.Text == "Skipped").Checked = false;
                Field<Button>(dialog, "btnOK").PerformClick();
            }, () => Run<ExportDoc>(file));

            // Expected, in order: the template text with both variables filled, then Heading 1 or
            // Heading 2 by section depth, and the picture link as a Heading 2 over one normal
            // paragraph. The linked document follows as a heading with its own heading moved down
            // one level, then the doclet once per task. Neither the Template link nor Skipped
            // produces output.
            Assert.Equal(new[]
            {
                "Normal|File " + file.Name + " by Ann",
                "Heading 1|Intro", "Normal|Intro body of Intro",
                "Heading 2|Details", "Normal|Details body",
                "Heading 2|Picture", "Normal|\x01",
                "Heading 1|Linked", "Heading 2|Linked heading", "Normal|Linked text",
                "Heading 2|Task doclet", "Normal|Doclet body", "Heading 2|Task doclet", "Normal|Doclet body",
            }, ReadWord(target));
            Assert.Equal(before, ErrorsDialogs());
        }

        [Fact]
        public void ExportDoc_Errors_CollectedAndShownInErrorsDialog()
        {
            IFile file = NewFile("exporterr.documentation");
            Root(file).Add(new DocumentationSection("Kept") { Description = @"{\rtf1\ansi Kept text\par}" });
            Root(file).Add(new DocumentationLink("Lost", new RuntimePath(InProject("lost.png"))));
            // The first target lies in the project folder; the second points into a subfolder
            // nofolder that the test never creates. Each run must show exactly one new errors
            // dialog naming the missing lost.png.
            foreach (string target in new[] { InProject("exporterr.docx"), InProject("nofolder/exporterr.docx") })
            {
                Form[] before = ErrorsDialogs();
                WithDialog(f => { Field<TextBox>(f, "tbxDestinationFile").Text = target; Field<Button>(f, "btnOK").PerformClick(); }, () => Run<ExportDoc>(file));
                Form errors = ErrorsDialogs().Except(before).Single();
                string shown = string.Join(" ", All(errors).Select(c => c.Text));
                errors.Close();
                Assert.Contains("lost.png", shown);
                // The could-not-be-saved message must appear exactly when the target file was not
                // written.
                Assert.Equal(!File.Exists(target), shown.Contains("could not be saved as \"" + target));
            }
            // The missing image does not stop the export; the Kept section still reaches the
            // written file.
            Assert.Equal(new[] { "Heading 1|Kept", "Normal|Kept text" }, ReadWord(InProject("exporterr.docx")));
        }

        [Fact]
        public void ExportDocumentationOptions_ListsTemplateVariables()
        {
            IFile file = NewFile("vars.documentation");
            string template = MakeWord(InProject("vars.dotx"), "%%System.*.FileName%% %%Custom.*.Owner%%", "again %%System.*.FileName%%");
            Root(file).Add(new DocumentationLink("Template", new RuntimePath(template)));
            using (var dialog = new ExportDocumentationOptions(Root(file)))
            {
                var rows = Field<XPTable.Models.Table>(dialog, "tableVariableList").TableModel.Rows.Cast<XPTable.Models.Row>()
                    .Select(r => r.Cells[0].Text + "=" + r.Cells[1].Text);
                // FileName appears twice in the template but is listed once, already set to the
                // file's name, while Custom.*.Owner starts empty.
                Assert.Equal(new[] { "System.*.FileName=" + file.Name, "Custom.*.Owner=" }, rows);
            }
        }

        [Fact]
        public void ExportDocumentationOptions_SavedPresets_SaveLoadDelete()
        {
            IFile file = NewFile("presets.documentation");
            DocumentationRoot root = Root(file);
            root.Add(new DocumentationSection("One"));
            root.Add(new DocumentationSection("Two"));
            using (var dialog = new ExportDocumentationOptions(root))
            {
                dialog.Show();
                Field<TabControl>(dialog, "tabControl").SelectedTab = Field<TabPage>(dialog, "savedOptionsPage");
                Field<TextBox>(dialog, "tbxDestinationFile").Text = InProject("out/first.docx");
                // Nodes[1] is section Two; the first preset saves it unchecked together with a
                // destination inside a subfolder.
                Field<TreeView>(dialog, "partialTreeView").Nodes[1].Checked = false;
                Field<TextBox>(dialog, "savedNameEdit").Text = "First";
                Field<Button>(dialog, "savedSaveButton").PerformClick();
                Field<TextBox>(dialog, "tbxDestinationFile").Text = InProject("second.docx");
                Field<TreeView>(dialog, "partialTreeView").Nodes[1].Checked = true;
                Field<TextBox>(dialog, "savedNameEdit").Text = "Second";
                Field<Button>(dialog, "savedSaveButton").PerformClick();
                dialog.Close();
            }
            // Presets are stored as indexed persistent properties on the documentation root,
            // starting at SavedExport[0].
            Assert.Equal("First", root.GetPersistentProperty("SavedExport[0].Name"));
            using (var dialog = new ExportDocumentationOptions(root))
            {
                dialog.Show();
                Field<TabControl>(dialog, "tabControl").SelectedTab = Field<TabPage>(dialog, "savedOptionsPage");
                var list = Field<ListBox>(dialog, "savedNamesListBox");
                Assert.Equal(new[] { "First", "Second" }, list.Items.Cast<object>().Select(Convert.ToString));
                list.SelectedIndex = 0;
                Field<Button>(dialog, "savedLoadButton").PerformClick();
                Assert.Equal(InProject("out/first.docx"), Field<TextBox>(dialog, "tbxDestinationFile").Text);
                // Loading First restores the destination and the check states, with One checked
                // and Two unchecked.
                Assert.Equal(new[] { true, false }, Field<TreeView>(dialog, "partialTreeView").Nodes.Cast<TreeNode>().Select(n => n.Checked));
                Field<Button>(dialog, "savedDeleteButton").PerformClick();
                Assert.Equal(new[] { "Second" }, list.Items.Cast<object>().Select(Convert.ToString));
                dialog.Close();
            }
            // Deleting First moves Second down to index 0 and leaves nothing at index 1.
            Assert.Equal("Second", root.GetPersistentProperty("SavedExport[0].Name"));
            Assert.Null(root.GetPersistentProperty("SavedExport[1].Name"));
        }

        [Fact]
        public void ExportDocumentationOptions_SavedPresets_VariableValueWithCommaLoadsWhole()
        {
            IFile file = NewFile("presetvars.documentation");
            string template = MakeWord(InProject("presetvars.dotx"), "%%Custom.*.Owner%% %%Custom.*.Reviewer%%");
            Root(file).Add(new DocumentationLink("Template", new RuntimePath(template)));
            using (var dialog = new ExportDocumentationOptions(Root(file)))
            {
                dialog.Show();
                Field<TabControl>(dialog, "tabControl").SelectedTab = Field<TabPage>(dialog, "savedOptionsPage");
                foreach (XPTable.Models.Row row in Field<XPTable.Models.Table>(dialog, "tableVariableList").TableModel.Rows)
                    row.Cells[1].Text = row.Cells[0].Text == "Custom.*.Owner" ? "Smith, John" : "Ann";
                Field<TextBox>(dialog, "savedNameEdit").Text = "Authors";
                Field<Button>(dialog, "savedSaveButton").PerformClick();
                dialog.Close();
            }
            using (var dialog = new ExportDocumentationOptions(Root(file)))
            {
                dialog.Show();
                Field<TabControl>(dialog, "tabControl").SelectedTab = Field<TabPage>(dialog, "savedOptionsPage");
                Field<ListBox>(dialog, "savedNamesListBox").SelectedIndex = 0;
                Field<Button>(dialog, "savedLoadButton").PerformClick();
                var rows = Field<XPTable.Models.Table>(dialog, "tableVariableList").TableModel.Rows.Cast<XPTable.Models.Row>()
                    .Select(r => r.Cells[0].Text + "=" + r.Cells[1].Text).ToArray();
                dialog.Close();
                Assert.Equal(new[] { "Custom.*.Owner=Smith, John", "Custom.*.Reviewer=Ann" }, rows);
            }
        }

        [Fact]
        public void ExportDoc_Unlicensed_RefusesFileWithElevenElements()
        {
            IFile file = NewFile("bigexport.documentation");
            // Eleven top-level sections are added, enough for the export to refuse the file
            // without a license.
            for (int i = 0; i < 11; i++)
                Root(file).Add(new DocumentationSection("S" + i));
            string shown = null;
            WithDialog(f => { shown = string.Join(" ", All(f).Select(c => c.Text)); f.Close(); }, () => Run<ExportDoc>(file));
            // The only dialog shown is the license message, whose control texts join to exactly
            // this; no options dialog is opened.
            Assert.Equal("License Required OK", shown);
            // No Word file named after the documentation file is written beside it.
            Assert.False(File.Exists(InProject("bigexport.docx")));
        }
    }
}
