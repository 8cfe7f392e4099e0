/*
 * Runs the Word import and Word export jobs on documentation files that were created through the
 * new-file action without any editor being opened. Each test answers the job's modal dialog by
 * reaching into its controls. The import test checks that one section is added per Heading 1
 * paragraph. The export tests read the saved .docx with the Open XML SDK and check that bold runs,
 * an RTF table, and the left indent and centring of a section's last paragraph all reach it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Documentation;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>Word jobs on a documentation file that was never opened, and the section formatting
    /// that the Word export keeps.</summary>
    public class WordFormattingJobsTests
    {
        /// <summary>
        /// Type.Missing fills every optional argument of the Word interop calls; it is copied into
        /// locals because those parameters are passed by ref.
        /// </summary>
        private static readonly object M = Type.Missing;

        public WordFormattingJobsTests() { Assert.NotNull(TestPlatform.Workspace); }

        private static string InProject(string name) { return System.IO.Path.Combine(TestPlatform.ProjectFolder, name); }

        /// <summary>A new documentation file, written and added to the workspace but not opened.</summary>
        private static IFile UnopenedFile(string name)
        {
            // Create writes the file into the project's root folder; the assertion makes each test
            // start from a file the documentation manager has not opened.
            var file = (IFile)new AddDocumentationFile().Create(ResourcesPlugin.Workspace.FindProject("Project").RootFolder, InProject(name));
            Assert.False(DocumentationFileManager.Instance.IsOpen(file));
            return file;
        }

        [Fact]
        public void NewContentFromWordFile_OnFileNeverOpened_AddsSections()
        {
            IFile file = UnopenedFile("neveropened.documentation");
            object m = M, name = InProject("neveropened.docx");
            Word.Document doc = new Word.ApplicationClass().Documents.Add(ref m, ref m, ref m, ref m);
            // Word separates paragraphs with \r, so this makes three paragraphs; the first and
            // third become Heading 1 and the middle one stays body text.
            doc.Content.Text = "One\rone text\rTwo";
            doc.Paragraphs[1].Style = "Heading 1";
            doc.Paragraphs[3].Style = "Heading 1";
            doc.SaveAs(ref name, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
            WithDialog(f =>
            {
                // The Open File dialog is answered by typing the path into the first editable
                // combo box found among all nested controls and pressing the accept button.
                f.Controls.Cast<Control>().SelectMany(All).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = (string)name;
                ((Button)f.AcceptButton).PerformClick();
            }, () => Run<NewContentFromWordFile>(file));
            // Only headings become sections, so the body paragraph "one text" does not appear
            // among the names.
            Assert.Equal(new[] { "One", "Two" }, DocumentationFileManager.GetRoot(file).Children.Select(e => e.Name));
        }

        [Fact]
        public void ExportDoc_SectionBoldTextAndTableReachTheDocx()
        {
            IFile file = UnopenedFile("formatted.documentation");
            // The file is opened here so its root can take a section before the export runs.
            DocumentationFileManager.Instance.Open(file, ProgressMonitor.Associated(file));
            DocumentationFileManager.GetRoot(file).Add(new DocumentationSection("Formatted")
            {
                Description = @"{\rtf1\ansi Plain \b bold\b0  text\par\trowd\cellx2000\cellx4000\pard\intbl a1\cell b1\cell\row"
                    + @"\trowd\cellx2000\cellx4000\pard\intbl a2\cell b2\cell\row\pard after\par}"
            });
            string target = InProject("formatted.docx");
            WithDialog(f =>
            {
                Field<TextBox>(f, "tbxDestinationFile").Text = target;
                Field<Button>(f, "btnOK").PerformClick();
            }, () => Run<ExportDoc>(file));

            using (var package = WordprocessingDocument.Open(target, false))
            {
                W.Body body = package.MainDocumentPart.Document.Body;
                W.Run bold = body.Descendants<W.Run>().Single(r => r.InnerText == "bold");
                Assert.NotNull(bold.RunProperties.Bold);
                // Elements rather than Descendants, so the table must sit directly in the body and
                // there must be exactly one.
                W.Table table = body.Elements<W.Table>().Single();
                Assert.Equal(new[] { "a1|b1", "a2|b2" }, table.Elements<W.TableRow>().Select(r => string.Join("|", r.Elements<W.TableCell>().Select(c => c.InnerText))));
            }
        }

        [Fact]
        public void ExportDoc_SectionLastParagraphKeepsIndentAndAlignment()
        {
            IFile file = UnopenedFile("lastindent.documentation");
            DocumentationFileManager.Instance.Open(file, ProgressMonitor.Associated(file));
            // \li1900 sets a 1900-twip left indent and \qc centres; the last paragraph has no
            // closing \par, and its formatting must still survive.
            DocumentationFileManager.GetRoot(file).Add(new DocumentationSection("Indented") { Description = @"{\rtf1\ansi\pard\li1900 first\par\li1900\qc last}" });
            string target = InProject("lastindent.docx");
            WithDialog(f =>
            {
                Field<TextBox>(f, "tbxDestinationFile").Text = target;
                Field<Button>(f, "btnOK").PerformClick();
            }, () => Run<ExportDoc>(file));

            using (var package = WordprocessingDocument.Open(target, false))
            {
                W.ParagraphProperties last = package.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().Single(p => p.InnerText == "last").ParagraphProperties;
                // The Word indent is in twips as well, so 1900 is expected unchanged.
                Assert.Equal("1900", last?.Indentation?.Left?.Value);
                Assert.Equal(W.JustificationValues.Center, last?.Justification?.Val?.Value);
            }
        }

        /// <summary>
        /// Reads a private instance field of a dialog by name; the test throws if that field does
        /// not exist.
        /// </summary>
        private static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

        /// <summary>
        /// Yields a control followed, depth first, by all of its nested controls.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> All(Control c) { return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All)); }
    }
}
