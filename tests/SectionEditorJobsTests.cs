/*
 * Works the section editor as a user does in the shown main window, then checks both the RTF saved
 * on the section and the text control after reopening. NewSection creates a documentation file,
 * opens its file editor and runs the NewSection action so that the section's own editor opens;
 * SaveAndReopen saves it, closes it and opens the section again through EditSection. Toolbar
 * buttons, menus and context menus are private fields of the RTF control reached by name, and
 * modal dialogs are answered through WithDialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Workbench;
using TXTextControl;
using Xunit;
using IOPath = System.IO.Path;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>The section editor (003 SectionEditor over RtfControl) as a user works it in the shown
    /// main window: toolbar buttons, menus and dialogs, then Save; the section's saved RTF is checked
    /// and the section reopened.</summary>
    public class SectionEditorJobsTests : IDisposable
    {
        private const string FileEditorId = "IXTADOR.AM.GUI.Documentation.DocumentationFileEditor";
        private static IWorkbenchLayout Layout { get { return GUIPlugin.Workbench.WorkbenchLayout; } }

        public SectionEditorJobsTests()
        {
            Assert.NotNull(TestPlatform.Workspace);
            GUIPlugin.OpenWorkbench().Show();
        }

        public void Dispose() { GUIPlugin.OpenWorkbench().Hide(); }

        /// <summary>A new documentation file with one new section (from the default template), open in its editor.</summary>
        private static SectionEditor NewSection(string fileName, out DocumentationSection section)
        {
            IProject project = ResourcesPlugin.Workspace.FindProject("Project");
            var file = (IFile)new AddDocumentationFile().Create(project.RootFolder, IOPath.Combine(TestPlatform.ProjectFolder, fileName));
            Layout.OpenEditor(new FileEditorInput(file), FileEditorId);
            Run<NewSection>(file);
            // The file's tree is read back to get the section just made; the file is new, so that
            // section is at index 0.
            section = (DocumentationSection)DocumentationFileManager.GetRoot(file).Children[0];
            // The editor is looked up by an input that wraps the section, which finds the editor
            // the action opened for it.
            return (SectionEditor)Layout.GetEditor(new ObjectEditorInput(section));
        }

        /// <summary>Saves the section editor, closes it and opens the section again.</summary>
        private static TextControl SaveAndReopen(SectionEditor editor, DocumentationSection section)
        {
            // After this save the tests read the section's RTF from section.Description.
            editor.DoSave(new NullProgressMonitor());
            // The editor is closed so that the one found after EditSection is a new one, loaded
            // from the section.
            Layout.CloseEditor(editor, false);
            Run<EditSection>(section);
            return ((SectionEditor)Layout.GetEditor(new ObjectEditorInput(section))).RtfControl.TextControl;
        }

        /// <summary>
        /// Reads a private instance field by name; GetField returns null for an unknown name, so a
        /// wrong name fails here with a null reference.
        /// </summary>
        private static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
        private static IEnumerable<Control> All(Control c) { return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All)); }

        [Fact]
        public void InsertTable3x2_AddRow_SavedAndShownAfterReopen()
        {
            SectionEditor editor = NewSection("table.documentation", out DocumentationSection section);
            RtfControl control = editor.RtfControl;
            WithDialog(f =>
            {
                ((NumericUpDown)f.Controls.Find("numericUpDownRows", true)[0]).Value = 3;
                ((NumericUpDown)f.Controls.Find("numericUpDownColumns", true)[0]).Value = 2;
                ((Button)f.AcceptButton).PerformClick();
            }, () => Field<ToolStripButton>(control, "toolStripButtonInsertTable").PerformClick());
            // One row goes in below after the 3 x 2 table, so the saved RTF must hold 4 rows of 2
            // cells: 4 \row marks and 4 x 2 = 8 \cellx marks.
            Field<ToolStripButton>(control, "toolStripButtonInsertRowBelow").PerformClick();

            TextControl reopened = SaveAndReopen(editor, section);
            Assert.Equal(4, Regex.Matches(section.Description, @"\\row\b").Count);
            Assert.Equal(8, Regex.Matches(section.Description, @"\\cellx").Count);
            // The caret is put at the first tab character of the text, and a table must be found
            // at that point.
            reopened.Select(reopened.Text.IndexOf('\t'), 0);
            Assert.NotNull(reopened.Tables.GetItem());
        }

        /// <summary>Inserts a 4x3 png through the Insert > Image menu and its dialog.</summary>
        private static void InsertPicture(SectionEditor editor)
        {
            // A 4 x 3 bitmap saved as PNG under a unique temporary name; these sizes are what
            // picw4 and pich3 later match in the RTF.
            string png = IOPath.Combine(IOPath.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new Bitmap(4, 3))
                bitmap.Save(png, ImageFormat.Png);
            WithDialog(f =>
            {
                // The path is typed into the dialog's editable combo box, the first control of
                // DropDown style found depth-first in the dialog.
                All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = png;
                ((Button)f.AcceptButton).PerformClick();
            }, () => Field<ToolStripMenuItem>(editor.RtfControl, "imageToolStripMenuItem").PerformClick());
        }

        private static void RightMouseDown(TextControl tc, int index)
        {
            Point at = tc.GetPositionFromCharIndex(index);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tc, new object[] { new MouseEventArgs(MouseButtons.Right, 1, at.X + 2, at.Y + 2, 0) });
        }

        [Fact]
        public void InsertImage_Png_SavedInTheSectionRtf()
        {
            SectionEditor editor = NewSection("image.documentation", out DocumentationSection section);
            InsertPicture(editor);

            TextControl reopened = SaveAndReopen(editor, section);
            Assert.Matches(@"\{\\pict\\pngblip\\picw4\\pich3", section.Description);
            // The picture appears in the plain text as the character U+25A3; a caret on it must
            // let Images.GetItem return the image.
            reopened.Select(reopened.Text.IndexOf('\u25A3'), 0);
            Assert.NotNull(reopened.Images.GetItem());
        }

        [Fact]
        public void BulletIndentCenter_SavedAndKeptAfterReopen()
        {
            SectionEditor editor = NewSection("bullet.documentation", out DocumentationSection section);
            RtfControl control = editor.RtfControl;
            // Text is typed at the very start, so the bullet, centring and indent all apply to
            // this first paragraph.
            control.TextControl.Select(0, 0);
            control.TextControl.SelectedText = "Item";
            var buttonBar = Field<ToolStrip>(control, "buttonBar");
            buttonBar.Items.Cast<ToolStripItem>().Single(i => i.Text == "Bullets").PerformClick();
            buttonBar.Items.Cast<ToolStripItem>().Single(i => i.Text == "Center").PerformClick();
            Field<ToolStripButton>(control, "toolStripButtonIncreseIndent").PerformClick();

            TextControl reopened = SaveAndReopen(editor, section);
            // One indent step is 380 twips here: \li380 in the RTF and LeftIndent 380 after
            // reopening, with \qc for centred and \pnlvlblt for the bullet.
            Assert.Matches(@"\\pard\{\\\*\\pn\\pnlvlblt.*\\qc\\li380 .*Item", section.Description);
            reopened.Select(0, 0);
            Assert.True(reopened.SelectionBullet);
            Assert.Equal(System.Windows.Forms.HorizontalAlignment.Center, reopened.SelectionAlignment);
            Assert.Equal(380, reopened.Selection.ParagraphFormat.LeftIndent);
        }

        [Fact]
        public void IncreaseIndent_MovesTheTextAtOnce()
        {
            SectionEditor editor = NewSection("indent24.documentation", out DocumentationSection section);
            TextControl tc = editor.RtfControl.TextControl;
            // The caret goes to the end, so the typed word forms the last line and its first
            // letter sits at TextLength - 8, for the eight letters of Indented.
            tc.Select(tc.TextLength, 0);
            tc.SelectedText = "Indented"; // the last line
            int at = tc.TextLength - 8, x = tc.GetPositionFromCharIndex(at).X;
            Field<ToolStripButton>(editor.RtfControl, "toolStripButtonIncreseIndent").PerformClick();
            Field<ToolStripButton>(editor.RtfControl, "toolStripButtonIncreseIndent").PerformClick();
            // Two steps give 760 / 1440, about 0.53 inch, so the 45 to 55 pixel range fits a
            // display of roughly 96 dots per inch; the caret must also stay at the end.
            Assert.InRange(tc.GetPositionFromCharIndex(at).X - x, 45, 55); // 760 twips
            Assert.Equal(tc.TextLength, tc.SelectionStart);
        }

        [Fact]
        public void ReturnInIndentedLine_NewLineDrawnAtTheIndent()
        {
            SectionEditor editor = NewSection("return28.documentation", out DocumentationSection section);
            TextControl tc = editor.RtfControl.TextControl;
            tc.Select(tc.TextLength, 0);
            tc.SelectedText = "Indented";
            Field<ToolStripButton>(editor.RtfControl, "toolStripButtonIncreseIndent").PerformClick();
            // The newline after the indent starts a new paragraph, which must take the indent
            // over, so both words start at the same x.
            tc.SelectedText = "\n";
            tc.SelectedText = "Next";
            Assert.Equal(tc.GetPositionFromCharIndex(tc.Text.IndexOf("Indented")).X, tc.GetPositionFromCharIndex(tc.Text.IndexOf("Next")).X);
        }

        [Fact]
        public void Undo_AfterAnIndentChange_KeepsTheTextTypedBeforeIt()
        {
            SectionEditor editor = NewSection("undo28.documentation", out DocumentationSection section);
            TextControl tc = editor.RtfControl.TextControl;
            tc.Select(tc.TextLength, 0);
            tc.SelectedText = "Kept words";
            Field<ToolStripButton>(editor.RtfControl, "toolStripButtonIncreseIndent").PerformClick();
            // Undoing the indent change must not take the words typed before it back with it.
            tc.Undo();
            Assert.Contains("Kept words", tc.Text);
        }

        [Fact]
        public void RightClickInText_AfterRightClickOnAPicture_SetsTheTextMenu()
        {
            SectionEditor editor = NewSection("menu24.documentation", out DocumentationSection section);
            TextControl tc = editor.RtfControl.TextControl;
            tc.Select(0, 0);
            // The text goes in before the picture, so index 2 below lies inside the word and not
            // on the picture.
            tc.SelectedText = "Wrold ";
            InsertPicture(editor);
            RightMouseDown(tc, tc.Text.IndexOf('\u25A3'));
            // The image menu opened by the first right press is closed before the second press, in
            // the text.
            Field<ContextMenuStrip>(editor.RtfControl, "ContextMenu_Images").Close();
            tc.Select(2, 0);
            RightMouseDown(tc, 2);
            // After the second press the text control must carry the text menu, no longer the
            // image menu.
            Assert.Same(Field<ContextMenuStrip>(editor.RtfControl, "ContextMenu_Text"), tc.ContextMenuStrip);
        }

        [Fact]
        public void VariablesMenu_ListsSystemVariables_InsertsTheirText()
        {
            SectionEditor editor = NewSection("variables.documentation", out DocumentationSection section);
            var variables = Field<ToolStripDropDownButton>(editor.RtfControl, "toolStripDropDownButtonVariables").DropDownItems.OfType<ToolStripMenuItem>().ToArray();
            // Each group and each entry carries its key in Tag; clicking an entry must type that
            // key, with its %% marks, into the text.
            ToolStripMenuItem system = variables.Single(i => (string)i.Tag == "System");
            Assert.DoesNotContain(variables, i => (string)i.Tag == "Content"); // they need a source element, which a section has not
            system.DropDownItems.OfType<ToolStripMenuItem>().Single(i => (string)i.Tag == "%%System.*.FileName%%").PerformClick();
            Assert.Contains("%%System.*.FileName%%", editor.RtfControl.TextControl.Text);
        }
    }
}
