/*
 * These xUnit tests drive documentation files the way the host does. Files are created with the
 * wizards and opened through the shared workbench layout. Actions run through Run on a selected
 * object, and adapters are fetched from Platform.AdapterManager. Each edit is then checked on the
 * model tree from DocumentationFileManager and on disk. Many tests end with UndoRedo, which needs
 * the action under test to be the newest entry on the singleton undo stack, because it steps back
 * and forward exactly once.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.GUI.Workbench;
using Xunit;
using Action = System.Action;
using IOPath = System.IO.Path;
using RuntimePath = IXTADOR.AM.Core.Runtime.Path;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>The documentation-file jobs of part 003, run as the host runs them: wizards, navigator
    /// actions (selection, then Run), adapters, editors through the workbench layout, Edit > Undo/Redo.</summary>
    public class DocumentationJobsTests
    {
        /// <summary>
        /// Editor id passed to OpenEditor for FileEditorInput; opening a file editor this way also
        /// loads the file's root so Root can return it.
        /// </summary>
        private const string FileEditorId = "IXTADOR.AM.GUI.Documentation.DocumentationFileEditor";
        /// <summary>
        /// Looked up by name on every access, so it depends on the workspace from TestPlatform
        /// holding a project named "Project".
        /// </summary>
        private static IProject Project { get { return ResourcesPlugin.Workspace.FindProject("Project"); } }
        private static IWorkbenchLayout Layout { get { return GUIPlugin.Workbench.WorkbenchLayout; } }
        /// <summary>
        /// Process-wide singleton, shared by every test in the class.
        /// </summary>
        private static UndoStackUtility Stack { get { return UndoStackUtility.Instance; } }

        /// <summary>
        /// xUnit builds a new instance for every fact, so this check runs before each test.
        /// </summary>
        public DocumentationJobsTests() { Assert.NotNull(TestPlatform.Workspace); }

        /// <summary>File > New > Documentation, then opened as the navigator opens it.</summary>
        private static IFile NewFile(string name, params string[] sections)
        {
            // Create returns an untyped result that is cast to IFile; the path lies inside the
            // project folder so the file belongs to Project.
            var file = (IFile)new AddDocumentationFile().Create(Project.RootFolder, IOPath.Combine(TestPlatform.ProjectFolder, name));
            Layout.OpenEditor(new FileEditorInput(file), FileEditorId);
            // Sections are added only after the editor has opened the file, so Root has a loaded
            // tree to add to.
            foreach (string s in sections)
                Root(file).Add(new DocumentationSection(s));
            return file;
        }

        private static DocumentationRoot Root(IFile file) { return DocumentationFileManager.GetRoot(file); }
        /// <summary>
        /// Snapshot of the children's names in their current order, so array equality checks the
        /// order as well as the content.
        /// </summary>
        private static string[] Names(DocumentationContainer c) { return c.Children.Select(e => e.Name).ToArray(); }

        /// <summary>
        /// Undoes one step, checks the earlier state, redoes it and checks again, so the model ends
        /// where it was before the call.
        /// </summary>
        private static void UndoRedo(Action undone, Action redone)
        {
            Stack.Undo();
            undone();
            Stack.Redo();
            redone();
        }

        [Fact]
        public void NewDocumentationFile_IsEmptyAndOpensInDocumentationFileEditor()
        {
            string uri = IOPath.Combine(TestPlatform.ProjectFolder, "new.documentation");
            var file = (IFile)new AddDocumentationFile().Create(Project.RootFolder, uri);
            Assert.True(File.Exists(uri));
            Assert.Same(file, Project.FindFile("new.documentation"));
            Assert.IsType<DocumentationFileEditor>(Layout.OpenEditor(new FileEditorInput(file), FileEditorId));
            Assert.Empty(Root(file).Children);
        }

        [Fact]
        public void AddExistingDocumentationFile_CopiesItIntoTheProject()
        {
            // A unique file in the temp folder, outside the project, gives the wizard a real
            // source to copy from.
            string source = IOPath.Combine(IOPath.GetTempPath(), Guid.NewGuid().ToString("N") + ".documentation");
            var root = new DocumentationRoot();
            root.Add(new DocumentationSection("Imported"));
            new DocumentationFileWriter(root).Write(source, null);
            var wizard = new AddExistingDocumentationFile();
            // Add is non-public and declared on the base AddExistingFile, so it is found on that
            // type and invoked on the derived wizard.
            MethodInfo add = typeof(AddExistingFile).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance);
            IFile file = null;
            // The form handler does nothing with any dialog shown while Add runs; "Add" is passed
            // as the call's third argument.
            WithDialog(f => { }, () => file = (IFile)add.Invoke(wizard, new object[] { Project.RootFolder, source, "Add" }));
            Assert.NotNull(file);
            // The copy keeps the source's file name but sits in the project folder.
            Assert.True(File.Exists(IOPath.Combine(TestPlatform.ProjectFolder, IOPath.GetFileName(source))));
            Layout.OpenEditor(new FileEditorInput(file), FileEditorId);
            Assert.Equal(new[] { "Imported" }, Names(Root(file)));
        }

        [Fact]
        public void OpenDocumentationFile_BrokenLinkShowsErrorsDialog_NavigatorShowsElements()
        {
            string uri = IOPath.Combine(TestPlatform.ProjectFolder, "broken.documentation");
            var file = (IFile)new AddDocumentationFile().Create(Project.RootFolder, uri);
            var root = new DocumentationRoot();
            // The link targets a file that is never created, so opening the file meets a link it
            // cannot resolve.
            root.Add(new DocumentationLink("Gone", new RuntimePath(IOPath.Combine(TestPlatform.ProjectFolder, "gone.docx"))));
            // The empty file from the wizard is overwritten on disk before any editor reads it.
            new DocumentationFileWriter(root).Write(uri, null);
            string shown = null;
            // Records the dialog's type name followed by the text of its direct child controls;
            // nested controls are not searched.
            WithDialog(f => shown = f.GetType().Name + ": " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)),
                () => Layout.OpenEditor(new FileEditorInput(file), FileEditorId));
            Assert.StartsWith("ErrorsDialog", shown);
            Assert.Contains("gone.docx", shown);
            object link = Root(file).Children[0];
            // Setting the navigator selection and reading it back checks that the viewer accepts a
            // documentation element as an item.
            ResourceNavigator.Instance.Viewer.Selection = new StructuredSelection(link);
            Assert.Same(link, ResourceNavigator.Instance.Viewer.Selection.FirstElement);
        }

        [Fact]
        public void NewSection_FromDefaultTemplate_OpensSectionEditor_TextSavedIntoFile()
        {
            IFile file = NewFile("section.documentation");
            // NewSection runs with the file as the selected object and adds one section to its
            // root.
            Run<NewSection>(file);
            var section = Assert.IsType<DocumentationSection>(Assert.Single(Root(file).Children));
            Assert.Same(section, ResourceNavigator.Instance.Viewer.Selection.FirstElement);
            string template = DocumentationSection.SectionTemplatePath;
            // A missing or absent template means an empty description, and null and "" are both
            // normalised to "" before comparing.
            Assert.Equal(template != null && File.Exists(template) ? File.ReadAllText(template) : "", section.Description ?? "");
            var editor = Assert.IsType<SectionEditor>(Layout.GetEditor(new ObjectEditorInput(section)));

            editor.RtfControl.RtfContents = @"{\rtf1\ansi Typed text\par}";
            // The section editor's save puts the text into the model only; the file editor still
            // has to be saved before the text reaches disk.
            editor.DoSave(new NullProgressMonitor());
            Layout.SaveEditor(Layout.GetEditor(new FileEditorInput(file)), false);
            Assert.Contains("Typed text", File.ReadAllText(file.URI));
            Layout.CloseEditor(editor, false);
            // Reopening through EditSection after closing shows that the text lives in the model,
            // not only in the closed editor.
            Run<EditSection>(section);
            Assert.Contains("Typed text", Assert.IsType<SectionEditor>(Layout.GetEditor(new ObjectEditorInput(section))).RtfControl.RtfContents);

            // Undoing NewSection removes the section again; redoing puts back exactly one.
            UndoRedo(() => Assert.Empty(Root(file).Children), () => Assert.Single(Root(file).Children));
        }

        [Fact]
        public void NewSection_OnAFileNotOpenedBefore_FileSaveFromTheSectionEditorWritesTheFile()
        {
            Assert.NotNull(GUIPlugin.Workbench);
            // The file is created but never opened, so NewSection has to load it itself.
            var file = (IFile)new AddDocumentationFile().Create(Project.RootFolder, IOPath.Combine(TestPlatform.ProjectFolder, "unopened.documentation"));
            Run<NewSection>(file);
            var section = (DocumentationSection)Assert.Single(Root(file).Children);
            var editor = Assert.IsType<SectionEditor>(Layout.ActiveEditor);
            // Reading Handle forces the native text control to be created.
            Assert.NotEqual(IntPtr.Zero, editor.RtfControl.TextControl.Handle);
            // OnLoad is protected, so it is invoked by reflection to run the control's load
            // handling even though no form is shown.
            typeof(UserControl).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor.RtfControl, new object[] { EventArgs.Empty });
            editor.RtfControl.RtfContents = @"{\rtf1\ansi Typed unopened\par}";
            // The editor must report dirty for File > Save to have anything to write.
            Assert.True(editor.IsDirty);
            ClickMenu("File", "Save");
            Assert.Contains("Typed unopened", File.ReadAllText(file.URI));
            // The section's name appears in the file as well, so saving wrote the whole root and
            // not just the RTF text.
            Assert.Contains(section.Name, File.ReadAllText(file.URI));
        }

        [Fact]
        public void SaveAll_WritesTheSectionEditorsTextIntoItsFile()
        {
            Assert.NotNull(GUIPlugin.Workbench);
            // The file name contains a space, so the save path works with such names.
            var file = (IFile)new AddDocumentationFile().Create(Project.RootFolder, IOPath.Combine(TestPlatform.ProjectFolder, "save all.documentation"));
            Run<NewSection>(file);
            var editor = Assert.IsType<SectionEditor>(Layout.ActiveEditor);
            Assert.NotEqual(IntPtr.Zero, editor.RtfControl.TextControl.Handle);
            typeof(UserControl).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor.RtfControl, new object[] { EventArgs.Empty });
            editor.RtfControl.RtfContents = @"{\rtf1\ansi Typed for all\par}";
            ClickMenu("File", "Save All");
            Assert.Contains("Typed for all", File.ReadAllText(file.URI));
        }

        [Fact]
        public void NewDocImageTemplateLinks_AddLinksToChosenFiles()
        {
            IFile file = NewFile("links.documentation");
            // The file extension decides which of the three link actions runs.
            foreach (string name in new[] { "plan.docx", "chart.png", "layout.dot" })
            {
                string path = IOPath.Combine(TestPlatform.ProjectFolder, name);
                // The linked files only need to exist; their content is irrelevant.
                File.WriteAllText(path, "x");
                // In the dialog, the first editable combo box (DropDown, not DropDownList) gets
                // the path, then the accept button is clicked.
                WithDialog(f => { f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path; ((Button)f.AcceptButton).PerformClick(); },
                    () => { if (name.EndsWith("docx")) Run<NewDocLink>(file); else if (name.EndsWith("png")) Run<NewImageLink>(file); else Run<NewTemplateLink>(file); });
            }
            var links = Root(file).Children.Cast<DocumentationLink>().ToArray();
            // Each link is named after its file without the extension, for example "plan.docx"
            // gives "plan".
            Assert.Equal(new[] { "plan", "chart", "layout" }, links.Select(l => l.Name));
            Assert.True(links[0].IsDocument && links[1].IsImage && links[2].IsTemplate);
            // Undo removes only the last link added, the template link, so 3 becomes 2.
            UndoRedo(() => Assert.Equal(2, Root(file).Children.Length), () => Assert.Equal(3, Root(file).Children.Length));
        }

        [Fact]
        public void OpenDocumentationLink_AndDoubleClick_OpenTheLinkedFile()
        {
            IFile file = NewFile("open.documentation");
            string marker = IOPath.Combine(TestPlatform.ProjectFolder, "opened.txt");
            string script = IOPath.Combine(TestPlatform.ProjectFolder, "open.sh");
            // Each run of the script appends one line to the marker file; this needs a Unix shell
            // and chmod on the test machine.
            File.WriteAllText(script, "#!/bin/sh\necho opened >> '" + marker + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            var link = new DocumentationLink("Script", new RuntimePath(script));
            Root(file).Add(link);

            Run<OpenDocumentationLink>(link);
            // For a link, OpenEditor returns null and launches the file instead, which is the
            // second run of the script.
            Assert.Null(Layout.OpenEditor(new ObjectEditorInput(link), "IXTADOR.AM.GUI.Documentation.DocumentationElementEditor"));
            // The launched processes run asynchronously, so the test polls up to 100 times at 100
            // ms (about 10 seconds) until both lines have arrived.
            for (int i = 0; i < 100 && (!File.Exists(marker) || File.ReadAllLines(marker).Length < 2); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal(2, File.ReadAllLines(marker).Length);
        }

        [Fact]
        public void RenameInPlace_ThroughTextEditProvider()
        {
            IFile file = NewFile("rename.documentation", "Old");
            DocumentationElement element = Root(file).Children[0];
            Layout.CloseEditor(Layout.OpenEditor(new ObjectEditorInput(element), SectionEditor.Identifier), false);
            var provider = (ITextEditProvider)Platform.AdapterManager.GetAdapter(element, typeof(ITextEditProvider));
            // OnBeginEdit fills the event's Text with the current name, here "Old".
            var begin = new TextCancelEventArgs("");
            provider.OnBeginEdit(element, begin);
            Assert.Equal("Old", begin.Text);
            // OnValidated commits the edited text as the new name through an undoable step.
            provider.OnValidated(element, new TextEventArgs("New"));
            Assert.Equal("New", element.Name);
            UndoRedo(() => Assert.Equal("Old", element.Name), () => Assert.Equal("New", element.Name));
        }

        [Fact]
        public void MoveUpAndMoveDown_ReorderSiblings()
        {
            IFile file = NewFile("move.documentation", "A", "B", "C");
            DocumentationElement a = Root(file).Children[0], c = Root(file).Children[2];
            // MoveDown on A turns A,B,C into B,A,C; MoveUp on C then turns B,A,C into B,C,A.
            Run<MoveDown>(a);
            Assert.Equal(new[] { "B", "A", "C" }, Names(Root(file)));
            Run<MoveUp>(c);
            Assert.Equal(new[] { "B", "C", "A" }, Names(Root(file)));
            // Undo reverts only the MoveUp, so the order returns to B,A,C rather than to the
            // start.
            UndoRedo(() => Assert.Equal(new[] { "B", "A", "C" }, Names(Root(file))), () => Assert.Equal(new[] { "B", "C", "A" }, Names(Root(file))));
        }

        [Fact]
        public void RemoveDocumentationElement_AndDelete_RemoveAndCloseEditor()
        {
            IFile file = NewFile("remove.documentation", "A", "B");
            var a = (DocumentationContainer)Root(file).Children[0];
            DocumentationElement b = Root(file).Children[1], a1 = new DocumentationSection("A1");
            a.Add(a1);
            // The editor is open on A1 so the test can check that removing the element also closes
            // its editor.
            Layout.OpenEditor(new ObjectEditorInput(a1), SectionEditor.Identifier);
            Run<RemoveDocumentationElement>(a1);
            Assert.Empty(a.Children);
            Assert.Null(Layout.GetEditor(new ObjectEditorInput(a1)));
            // After the removal the removed element's parent becomes the navigator selection.
            Assert.Same(a, ResourceNavigator.Instance.Viewer.Selection.FirstElement);
            UndoRedo(() => Assert.Same(a1, Assert.Single(a.Children)), () => Assert.Empty(a.Children));

            ((IDeleteAdapter)Platform.AdapterManager.GetAdapter(b, typeof(IDeleteAdapter))).Delete(b);
            Assert.Equal(new[] { "A" }, Names(Root(file)));
            UndoRedo(() => Assert.Equal(new[] { "A", "B" }, Names(Root(file))), () => Assert.Equal(new[] { "A" }, Names(Root(file))));
        }

        [Fact]
        public void CutCopyPaste_WithinAndBetweenFiles()
        {
            IFile one = NewFile("clip1.documentation", "A", "B"), two = NewFile("clip2.documentation", "Target");
            DocumentationElement a = Root(one).Children[0], b = Root(one).Children[1];
            var target = (DocumentationContainer)Root(two).Children[0];
            var clipboard = (IClipboardAdapter)Platform.AdapterManager.GetAdapter(a, typeof(IClipboardAdapter));

            clipboard.Copy(a);
            // A section is itself a container, so B accepts a paste.
            Assert.True(clipboard.CanPaste(b));
            clipboard.Paste(b);
            Assert.Equal(new[] { "A" }, Names((DocumentationContainer)b));
            // Paste inserts a new copy, not the copied instance.
            Assert.NotSame(a, ((DocumentationContainer)b).Children[0]);
            UndoRedo(() => Assert.Empty(((DocumentationContainer)b).Children), () => Assert.Single(((DocumentationContainer)b).Children));

            // Cut alone does not detach A; the assertions after Paste show it moved out of the
            // first file.
            clipboard.Cut(a);
            clipboard.Paste(target);
            Assert.Equal(new[] { "B" }, Names(Root(one)));
            Assert.Equal(new[] { "A" }, Names(target));
            // The moved element reports the second file's root, so it was re-parented across
            // files.
            Assert.Same(Root(two), target.Children[0].Root);
            // Cut and paste across two files undo as a single step that restores both trees.
            UndoRedo(() => { Assert.Equal(new[] { "A", "B" }, Names(Root(one))); Assert.Empty(target.Children); },
                () => Assert.Equal(new[] { "B" }, Names(Root(one))));
        }

        [Fact]
        public void FileDocumentationProperties_SavedWithTheFile()
        {
            string uri = IOPath.Combine(TestPlatform.ProjectFolder, "props.documentation");
            var file = (IFile)new AddDocumentationFile().Create(Project.RootFolder, uri);
            // Opened through the manager, without an editor, so Root has a loaded tree for the
            // dialog.
            DocumentationFileManager.Instance.Open(file, null);
            using (var dialog = new FileDocumentationPropertiesDialog(Root(file)))
                PressOK(dialog, "textBox" + DocumentationRoot.PropNameTitle, "Guide");
            Layout.SaveEditor(Layout.GetEditor(new FileEditorInput(file)), false);
            // Closing and reopening in the manager makes the final read come from disk, not from
            // the tree kept in memory.
            DocumentationFileManager.Instance.Close(file, null);
            DocumentationFileManager.Instance.Open(file, null);
            Assert.Equal("Guide", Root(file).GetPersistentProperty(DocumentationRoot.PropNameTitle, (string)null));
        }

        [Fact]
        public void ProjectDocumentationProperties_SavedWithTheProject()
        {
            using (var dialog = new ProjectDocumentationPropertiesDialog(Project))
                PressOK(dialog, "textBoxDescription", "About this project");
            Assert.Equal("About this project", Project.GetPersistentProperty(SystemPropertiesPrefixManager.PropNameProjectDescription));
            // Project properties persist in .project.xml at the root of the project folder.
            Assert.Contains("About this project", File.ReadAllText(IOPath.Combine(TestPlatform.ProjectFolder, ".project.xml")));
        }

        /// <summary>Types the value into the named field and presses OK, as the user does.</summary>
        private static void PressOK(Form dialog, string field, string value)
        {
            // The dialog must be visible, because PerformClick does nothing on a button that
            // cannot be selected.
            dialog.Show();
            // Searches all nested controls and takes the first match; a missing name throws
            // IndexOutOfRangeException.
            dialog.Controls.Find(field, true)[0].Text = value;
            ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
            dialog.Close();
        }

        [Fact]
        public void SaveAndReopen_KeepsTreePropertiesAndTexts()
        {
            IFile file = NewFile("reopen.documentation", "Intro");
            var intro = (DocumentationSection)Root(file).Children[0];
            intro.Description = @"{\rtf1 Hello}";
            intro.Add(new DocumentationSection("Details"));
            Root(file).SetPersistentProperty(DocumentationRoot.PropNameAuthor, "Ann");
            IEditor editor = Layout.GetEditor(new FileEditorInput(file));
            // Changes to the model make the open file editor dirty; a successful save returns true
            // and clears the flag.
            Assert.True(editor.IsDirty);
            Assert.True(Layout.SaveEditor(editor, false));
            Assert.False(editor.IsDirty);
            Layout.CloseEditor(editor, false);
            // Closing the file in the manager as well as the editor makes the reopen below parse
            // the saved file.
            DocumentationFileManager.Instance.Close(file, null);

            Layout.OpenEditor(new FileEditorInput(file), FileEditorId);
            DocumentationRoot again = Root(file);
            Assert.Equal("Ann", again.GetPersistentProperty(DocumentationRoot.PropNameAuthor, (string)null));
            var section = (DocumentationSection)again.Children[0];
            Assert.Equal(@"{\rtf1 Hello}", section.Description);
            Assert.Equal(new[] { "Details" }, Names(section));
        }

        [Fact]
        public void LicenceCheck_Unlicensed_RefusesAddingToFileWithTenElements()
        {
            // Nine sections, one short of the ten the test's name refers to.
            IFile file = NewFile("licence.documentation", "1", "2", "3", "4", "5", "6", "7", "8", "9");
            // LicenseCheckRoot lives on a non-public plugin type, found by name and called as a
            // static method with the root and false.
            MethodInfo check = typeof(NewSection).Assembly.GetType("IXTADOR.AM.GUI.Documentation.DocumentationGuiPlugin").GetMethod("LicenseCheckRoot");
            Assert.False(DocumentationPlugin.IsLicensed);
            // With nine elements and no licence the check still allows adding.
            Assert.True((bool)check.Invoke(null, new object[] { Root(file), false }));
            Run<NewSection>(file);
            // The tenth addition goes through; the check then refuses at ten.
            Assert.Equal(10, Root(file).Children.Length);
            Assert.False((bool)check.Invoke(null, new object[] { Root(file), false }));
        }
    }
}
