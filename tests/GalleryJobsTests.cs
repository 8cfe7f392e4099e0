using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Viewers;
using Xunit;
using Action = System.Action;
using IOPath = System.IO.Path;

namespace Tests
{
    /// <summary>The gallery (parts library) jobs, run as the gallery view runs them: its actions on a
    /// selection, the in-place rename of its tree, Edit > Undo/Redo.</summary>
    public class GalleryJobsTests
    {
        private static GalleryRoot Gallery { get { return GalleryRoot.Instance; } }
        private static UndoStackUtility Stack { get { return UndoStackUtility.Instance; } }

        public GalleryJobsTests() { Assert.NotNull(TestPlatform.Workspace); }

        private static GalleryView ShowView() { return (GalleryView)GUIPlugin.Workbench.WorkbenchLayout.ShowView(GalleryView.Identifier); }

        /// <summary>A view action of the gallery view's tool bar or menus on a selected element.</summary>
        private static void Run(GalleryViewActionBase action, object element)
        {
            action.UpdateState(new StructuredSelection(element));
            Assert.True(action.Visible);
            action.Run();
        }

        /// <summary>A manifest view action of the gallery view on a selected element.</summary>
        private static void Run<T>(object element) where T : GalleryViewActionDelegate, new()
        {
            var action = new T();
            typeof(ViewActionDelegate).GetProperty("View").SetValue(action, ShowView());
            action.SelectionChanged(null, new StructuredSelection(element));
            action.Run(null);
        }

        /// <summary>Runs the job while a timer answers each modal dialog once (a dialog still open at
        /// the next tick is closed).</summary>
        private static void WithDialog(Action<Form> answer, Action job)
        {
            var seen = new System.Collections.Generic.HashSet<Form>();
            Exception error = null;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                        if (!seen.Add(f))
                            f.Close();
                        else
                            try { answer(f); } catch (Exception e) { error = e; f.Close(); }
                };
                timer.Start();
                job();
            }
            if (error != null)
                throw error;
        }


        private static T Find<T>(Control parent, Func<T, bool> test) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T != null && test((T)c) ? (T)c : Find(c, test);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Answers a type dialog with the given type, or a file dialog with the given path.</summary>
        private static void Answer(Form f, string type, string file)
        {
            if (f is DialogSelectType)
            {
                TreeView tree = Find<TreeView>(f, t => true);
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == type);
                Find<Button>(f, b => b.Text == "OK").PerformClick();
                return;
            }
            var owner = f.GetType().GetField("owner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var folders = owner == null ? null : owner.GetValue(f) as FolderBrowserDialog;
            if (folders != null)
            {
                folders.SelectedPath = file;
                f.DialogResult = DialogResult.OK;
                return;
            }
            if (MessageText(f) != null) throw new Exception("box: " + MessageText(f));
            Find<ComboBox>(f, c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            Find<Button>(f, b => b.Text.Contains("Save") || b.Text.Contains("Open")).PerformClick();
        }

        /// <summary>The text of a message box (Mono's message box form keeps it in a field).</summary>
        private static string MessageText(Form f)
        {
            var field = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return field == null ? null : (string)field.GetValue(f);
        }

        private static void Do(string privateMethod, object target)
        {
            target.GetType().GetMethod(privateMethod, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        /// <summary>The one element the job adds to the list.</summary>
        private static T Added<T>(Func<T[]> items, Action job)
        {
            T[] before = items();
            job();
            return items().Except(before).Single();
        }

        private static string[] Files(GalleryFolder folder) { return folder.FileChildren.Select(f => f.Location.LastSegment).OrderBy(n => n).ToArray(); }

        private static GalleryMapping Mapping(GalleryMappingFile file, string type) { return file.Mappings.Single(m => m.Type == type); }

        private static string Os(GalleryElement e, string name) { return e.Location.Append(name).ToOSString(); }

        private static void Rename(GalleryView view, GalleryElement element, string label)
        {
            var edit = new TextCancelEventArgs(label);
            view.Viewer.EditProvider.OnValidating(element, edit);
            Assert.False(edit.Cancel);
            view.Viewer.EditProvider.OnValidated(element, new TextEventArgs(label));
        }

        [Fact]
        public void DefaultGallery_ShippedInStateFolder_SectionTemplateFromDefaultParts_ViewShowsIt()
        {
            string library = IOPath.Combine(DocumentationPlugin.Instance.StateLocation.ToOSString(), "Library");
            Assert.Equal(library, Gallery.Location.ToOSString());
            Assert.Equal(new[] { "Content Templates", "Default Parts", "Export Doclets", "Export Templates", "Mapper Files", "Section Templates" },
                Gallery.FolderChildren.Select(f => f.Location.LastSegment).OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "Doclet.rtf", "Mapper File.mapping", "Section.rtf" }, Files(GalleryRoot.DefaultsFolder));
            Assert.Equal(IOPath.Combine(library, "Default Parts", "Section.rtf"), DocumentationSection.SectionTemplatePath);
            Assert.StartsWith("{\\rtf", File.ReadAllText(DocumentationSection.SectionTemplatePath));
            Assert.Empty(GalleryRoot.DefaultMappingFile is GalleryMappingFile m ? m.Mappings : null);
            GalleryView view = ShowView();
            view.Viewer.Selection = new StructuredSelection(GalleryRoot.DefaultSectionFile);
            Assert.Same(GalleryRoot.DefaultSectionFile, ((IStructuredSelection)view.Viewer.Selection).FirstElement);
        }

        [Fact]
        public void NewDoclet_Rename_Remove_WithUndoRedo()
        {
            GalleryView view = ShowView();
            GalleryFolder doclets = GalleryRoot.DocletsFolder;
            GalleryFile doclet = Added(() => doclets.FileChildren, () => Run(new NewDoclet(view), doclets));
            string name = doclet.Location.LastSegment;
            Assert.Equal(File.ReadAllText(GalleryRoot.DefaultDocletFile.Location.ToOSString()), File.ReadAllText(doclet.Location.ToOSString()));
            Stack.Undo();
            Assert.DoesNotContain(name, Files(doclets));
            Assert.False(File.Exists(Os(doclets, name)));
            Stack.Redo();
            Assert.True(File.Exists(Os(doclets, name)));

            doclet = doclets.FileChildren.Single(f => f.Location.LastSegment == name);
            Rename(view, doclet, "Task");
            Assert.Contains("Task.rtf", Files(doclets));
            Assert.DoesNotContain(name, Files(doclets));
            Assert.False(File.Exists(Os(doclets, name)));
            Stack.Undo();
            Assert.Contains(name, Files(doclets));
            Stack.Redo();
            Assert.True(File.Exists(Os(doclets, "Task.rtf")));

            Run<RemoveItem>(doclets.FileChildren.Single(f => f.Location.LastSegment == "Task.rtf"));
            Assert.DoesNotContain("Task.rtf", Files(doclets));
            Assert.False(File.Exists(Os(doclets, "Task.rtf")));
            Stack.Undo();
            Assert.True(File.Exists(Os(doclets, "Task.rtf")));
            Assert.Contains("Task.rtf", Files(doclets));
            Stack.Redo();
            Assert.DoesNotContain("Task.rtf", Files(doclets));
        }
            [Fact]
        public void NewSectionTemplate_ExportTemplate_MappingFile_Folder_WithUndoRedo()
        {
            GalleryView view = ShowView();
            GalleryFile section = Added(() => GalleryRoot.SectionTemplatesFolder.FileChildren, () => Run(new NewSectionTemplate(view), GalleryRoot.SectionTemplatesFolder));
            Assert.Equal(File.ReadAllText(DocumentationSection.SectionTemplatePath), File.ReadAllText(section.Location.ToOSString()));
            GalleryFile template = Added(() => GalleryRoot.ExportTemplatesFolder.FileChildren, () => Run(new NewExportTemplate(view), GalleryRoot.ExportTemplatesFolder));
            Assert.True(File.Exists(template.Location.ToOSString()));
            Assert.Contains("." + template.FileExtension, GalleryRoot.WordFileExtensions);
            GalleryMappingFile mapping = Added(() => GalleryRoot.MappingFilesFolder.MappingFiles, () => Run(new NewMappingFile(view), GalleryRoot.MappingFilesFolder));
            Assert.Equal(".mapping", IOPath.GetExtension(mapping.Location.ToOSString()));
            GalleryFolder folder = Added(() => GalleryRoot.SectionTemplatesFolder.FolderChildren, () => Run<NewFolder>(GalleryRoot.SectionTemplatesFolder));
            Assert.True(Directory.Exists(folder.Location.ToOSString()));

            Stack.Undo();
            Assert.False(Directory.Exists(folder.Location.ToOSString()));
            Stack.Undo();
            Assert.False(File.Exists(mapping.Location.ToOSString()));
            Stack.Undo();
            Assert.False(File.Exists(template.Location.ToOSString()));
            Assert.DoesNotContain(template, GalleryRoot.ExportTemplatesFolder.FileChildren);
            Stack.Redo();
            Assert.Contains(template, GalleryRoot.ExportTemplatesFolder.FileChildren);
            Assert.True(File.Exists(template.Location.ToOSString()));
            Stack.Undo();
            Stack.Undo();
            Assert.DoesNotContain(section, GalleryRoot.SectionTemplatesFolder.FileChildren);
            Assert.DoesNotContain(folder, GalleryRoot.SectionTemplatesFolder.FolderChildren);
            Stack.Redo();
            Assert.True(File.Exists(section.Location.ToOSString()));
            Stack.Undo();
        }

        [Fact]
        public void LicenceCheck_HeadFolderWithThreeItems_RefusesNewItemWithMessage()
        {
            GalleryFolder head = GalleryRoot.ContentTemplatesFolder;
            int before = head.Children.Length;
            for (int i = before; i < 3; i++)
                Run<NewFolder>(head);
            Assert.Equal(3, head.Children.Length);
            string shown = null;
            WithDialog(f => { shown = MessageText(f); f.Close(); }, () => Run<NewFolder>(head));
            Assert.Equal(3, head.Children.Length);
            Assert.Contains(head.Label, shown);
            for (int i = before; i < 3; i++)
                Stack.Undo();
            Assert.Equal(before, head.Children.Length);
        }

        [Fact]
        public void NewMapping_AddExistingMapping_ChangeDoclet_RemoveMapping_WithUndo()
        {
            GalleryView view = ShowView();
            GalleryMappingFile mappings = Added(() => GalleryRoot.MappingFilesFolder.MappingFiles, () => Run(new NewMappingFile(view), GalleryRoot.MappingFilesFolder));
            string activity = Os(GalleryRoot.DocletsFolder, "Activity doclet.rtf");
            WithDialog(f => Answer(f, "Activity", activity), () => Run(new NewMapping(view), mappings));
            Assert.True(File.Exists(activity));
            Assert.Equal(activity, Mapping(mappings, "Activity").Path.ToOSString());
            Assert.Contains("Activity doclet.rtf", File.ReadAllText(mappings.Location.ToOSString()));
            string target = IOPath.Combine(IOPath.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(target);
            WithDialog(f => Answer(f, null, target), () => Run<Export>(mappings));
            string exported = IOPath.Combine(target, mappings.Location.LastSegment);
            Assert.True(File.Exists(IOPath.Combine(target, "Export Doclets", "Activity doclet.rtf")));
            Assert.Contains("doclet=\"Activity doclet.rtf\"", File.ReadAllText(exported));

            WithDialog(f => Answer(f, "Pool", activity), () => Run(new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.AddExistingMapping(view), mappings));
            Assert.Equal(activity, Mapping(mappings, "Pool").Path.ToOSString());

            string other = Os(GalleryRoot.DocletsFolder, "Other.rtf");
            File.Copy(activity, other);
            view.Viewer.Selection = new StructuredSelection(Mapping(mappings, "Pool"));
            WithDialog(f => Answer(f, null, other), () => Do("btnBrowse_Click", view.Control));
            Assert.Equal(other, Mapping(mappings, "Pool").Path.ToOSString());
            Stack.Undo();
            Assert.Equal(activity, Mapping(mappings, "Pool").Path.ToOSString());

            Run<RemoveItem>(Mapping(mappings, "Pool"));
            Assert.DoesNotContain("\"Pool\"", File.ReadAllText(mappings.Location.ToOSString()));
            Stack.Undo();
            Assert.Contains("\"Pool\"", File.ReadAllText(mappings.Location.ToOSString()));
            Assert.Equal(new[] { "Activity", "Pool" }, mappings.Mappings.Select(m => m.Type).OrderBy(t => t).ToArray());
            File.Delete(other);
            Stack.Undo();
            Stack.Undo();
            Assert.Empty(mappings.Mappings);
            File.Delete(activity);
            Stack.Undo();
            Assert.False(File.Exists(mappings.Location.ToOSString()));

            WithDialog(f => Answer(f, null, exported), () => Run<Import>(GalleryRoot.MappingFilesFolder));
            GalleryMappingFile back = GalleryRoot.MappingFilesFolder.MappingFiles.Single(m => m.Location.LastSegment == mappings.Location.LastSegment);
            Assert.Equal(activity, Mapping(back, "Activity").Path.ToOSString());
            Assert.True(File.Exists(activity));
            File.Delete(activity);
            File.Delete(back.Location.ToOSString());
        }
            [Fact]
        public void ImportFiles_ExportFolder_ExportMappingFile_ExportGallery_ImportGalleryRefused()
        {
            string source = IOPath.Combine(IOPath.GetTempPath(), "Imported " + Guid.NewGuid().ToString("N") + ".rtf");
            File.WriteAllText(source, @"{\rtf1 Imported\par}");
            GalleryFolder sections = GalleryRoot.SectionTemplatesFolder;
            WithDialog(f => Answer(f, null, source), () => Run<Import>(sections));
            string imported = Os(sections, IOPath.GetFileName(source));
            Assert.Equal(File.ReadAllText(source), File.ReadAllText(imported));
            Assert.Contains(IOPath.GetFileName(source), Files(sections));

            string target = IOPath.Combine(IOPath.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(target);
            WithDialog(f => Answer(f, null, target), () => Run<Export>(sections));
            Assert.Single(Directory.GetFiles(target, IOPath.GetFileName(source), SearchOption.AllDirectories));

            target = IOPath.Combine(IOPath.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(target);
            WithDialog(f => Answer(f, null, target), () => Run<ExportGallery>(Gallery));
            Assert.True(File.Exists(IOPath.Combine(target, "Default Parts", "Section.rtf")));
            Assert.True(File.Exists(IOPath.Combine(target, "Section Templates", IOPath.GetFileName(source))));
            Assert.True(File.Exists(IOPath.Combine(target, "Mapper Files", "..", "Default Parts", "Mapper File.mapping")));
            File.Delete(imported);

            foreach (Action import in new Action[] { () => Run<ImportGallery>(Gallery), () => Run<ImportDefaultGallery>(Gallery) })
            {
                string shown = null;
                WithDialog(f => { shown = MessageText(f); f.Close(); }, import);
                Assert.False(string.IsNullOrEmpty(shown));
            }
        }
    }
}
