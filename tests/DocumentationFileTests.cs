/*
 * Checks that a documentation file survives a save, close and reopen through its structured-file
 * manager. A new file holding an empty root is opened, given a nested section, a picture link and
 * an author property, then saved and reopened as a new root object holding the same tree, texts
 * and link. A save with a cancelled progress monitor must leave the file on disk unchanged and the
 * root still dirty, and a later plain save writes the added section.
 */
using System.IO;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using Xunit;
using RuntimePath = IXTADOR.AM.Core.Runtime.Path;

namespace Tests
{
    public class DocumentationFileTests
    {
        /// <summary>
        /// Writes an empty root into the project folder, then looks the file up through the
        /// workspace's "Project" project, so the test holds the IFile the manager works on.
        /// </summary>
        private static IFile NewDocumentationFile(string name)
        {
            string uri = Path.Combine(TestPlatform.ProjectFolder, name);
            new DocumentationFileWriter(new DocumentationRoot()).Write(uri, null);
            return ResourcesPlugin.Workspace.FindProject("Project").FindFile(new RuntimePath(name));
        }

        [Fact]
        public void SaveAndReopenDocumentationFile_KeepsTreePropertiesTextsAndLinks()
        {
            IFile file = NewDocumentationFile("roundtrip.documentation");
            var manager = (DocumentationFileManager)ResourcesPlugin.StructuredFileTypeManager.GetManager(file);
            manager.Open(file, null);
            DocumentationRoot root = DocumentationFileManager.GetRoot(file);
            var intro = new DocumentationSection("Intro", @"{\rtf1 Hello}");
            root.Add(intro);
            intro.Add(new DocumentationSection("Details"));
            string picture = Path.Combine(TestPlatform.ProjectFolder, "picture.png");
            root.Add(new DocumentationLink("Picture", new RuntimePath(picture)));
            root.SetPersistentProperty(DocumentationRoot.PropNameAuthor, "Ann");
            Assert.True(root.Dirty);

            manager.Save(file, null);
            Assert.False(root.Dirty);
            // The picture lies in the project folder, and the saved text must contain "project:".
            Assert.Contains("project:", File.ReadAllText(file.URI));
            manager.Close(file, null);
            // Closing drops the root: GetRoot gives null until the file is opened again.
            Assert.Null(DocumentationFileManager.GetRoot(file));
            manager.Open(file, null);

            DocumentationRoot again = DocumentationFileManager.GetRoot(file);
            Assert.NotSame(root, again);
            Assert.Same(file, DocumentationFileManager.GetFile(again));
            Assert.Equal("Ann", again.GetPersistentProperty(DocumentationRoot.PropNameAuthor, (string)null));
            var section = Assert.IsType<DocumentationSection>(again.Children[0]);
            Assert.Equal("Intro", section.Name);
            Assert.Equal(@"{\rtf1 Hello}", section.Description);
            Assert.Equal("Details", section.Children[0].Name);
            var link = Assert.IsType<DocumentationLink>(again.Children[1]);
            Assert.Equal(new RuntimePath(picture), link.Path);
            Assert.True(link.IsImage);

            // Kept so the cancelled save below can be compared against it.
            string saved = File.ReadAllText(file.URI);
            again.Add(new DocumentationSection("Later"));
            // With IsCancelled set, the file must match 'saved' exactly and the root must stay
            // dirty.
            manager.Save(file, new IXTADOR.AM.Core.Runtime.NullProgressMonitor { IsCancelled = true });
            Assert.Equal(saved, File.ReadAllText(file.URI));
            Assert.True(again.Dirty);
            manager.Save(file, null);
            Assert.Contains("Later", File.ReadAllText(file.URI));
        }
    }
}
