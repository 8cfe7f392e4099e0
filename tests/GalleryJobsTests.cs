/*
 * Drives the gallery (parts library) through the same entry points the user interface uses, then
 * checks the result both in the gallery model and on disk. View actions get a StructuredSelection
 * and then Run. Action delegates get their View or Part set by reflection first. Dialogs opened
 * during a job are answered by the callback passed to WithDialog, from the statically imported
 * TestPlatform, usually through Answer. Private click handlers and fields are reached by
 * reflection. All tests share one GalleryRoot, one undo stack and the TestPlatform workspace, so
 * most tests undo or delete what they added before they end.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Internal;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using Xunit;
using Action = System.Action;
using IOPath = System.IO.Path;
using static Tests.TestPlatform;

namespace Tests
{
    /// <summary>The gallery (parts library) jobs, run as the gallery view runs them: its actions on a
    /// selection, the in-place rename of its tree, Edit > Undo/Redo.</summary>
    public class GalleryJobsTests
    {
        /// <summary>
        /// Reads the instance on every access rather than holding it in a field.
        /// </summary>
        private static GalleryRoot Gallery { get { return GalleryRoot.Instance; } }
        /// <summary>
        /// The shared undo stack. Undo and Redo act on whatever job is on top, so each test's count
        /// of Undo calls has to match the undoable jobs it ran itself.
        /// </summary>
        private static UndoStackUtility Stack { get { return UndoStackUtility.Instance; } }

        /// <summary>
        /// xUnit builds a new instance of the class for every test, so this check runs before each
        /// test.
        /// </summary>
        public GalleryJobsTests() { Assert.NotNull(TestPlatform.Workspace); }

        /// <summary>
        /// Matches private and other non-public instance members only, such as the click handlers
        /// and the fields inError, owner and msgbox_text. Static members are not found with these
        /// flags.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// The cast throws InvalidCastException if the layout returns anything other than a
        /// GalleryView for this identifier.
        /// </summary>
        private static GalleryView ShowView() { return (GalleryView)GUIPlugin.Workbench.WorkbenchLayout.ShowView(GalleryView.Identifier); }
        /// <summary>
        /// Calls a private event handler with a null sender and EventArgs.Empty, as a click would.
        /// A wrong name makes GetMethod return null and the call throw. An exception inside the
        /// handler comes back wrapped in TargetInvocationException.
        /// </summary>
        private static void Do(string method, object target) { target.GetType().GetMethod(method, Any).Invoke(target, new object[] { null, EventArgs.Empty }); }
        /// <summary>
        /// Sorted by name, so assertions can compare whole arrays whatever order FileChildren
        /// returns.
        /// </summary>
        private static string[] Files(GalleryFolder folder) { return folder.FileChildren.Select(f => f.Location.LastSegment).OrderBy(n => n).ToArray(); }
        /// <summary>
        /// Single throws when the file has no mapping for the type or has several, so each lookup
        /// also checks that the type is mapped exactly once.
        /// </summary>
        private static GalleryMapping Mapping(GalleryMappingFile file, string type) { return file.Mappings.Single(m => m.Type == type); }
        /// <summary>
        /// Only builds the path, whether or not the file exists, so a test can predict where a job
        /// writes or check that it removed a file.
        /// </summary>
        private static string Os(GalleryElement e, string name) { return e.Location.Append(name).ToOSString(); }
        /// <summary>
        /// Creates a fresh directory under the temp folder; the "N" format gives 32 hex digits
        /// without hyphens, e.g. "export-" followed by 32 digits.
        /// </summary>
        private static string Temp(string prefix) { return Directory.CreateDirectory(IOPath.Combine(IOPath.GetTempPath(), prefix + Guid.NewGuid().ToString("N"))).FullName; }

        /// <summary>A tool bar/menu action of the gallery view, or a manifest view or object action, on a selected element.</summary>
        private static void Run(GalleryViewActionBase action, object element)
        {
            // UpdateState works out Visible from the selection. Asserting it first makes sure the
            // action would really be offered for this element before it runs.
            action.UpdateState(new StructuredSelection(element));
            Assert.True(action.Visible);
            action.Run();
        }

        /// <summary>
        /// Covers action delegates that are created with new() and get their context through
        /// properties instead of a constructor.
        /// </summary>
        private static void Run<T>(object element) where T : IActionDelegate, new()
        {
            var action = new T();
            // Any delegate that is not a ViewActionDelegate is treated as an ObjectActionDelegate
            // and gets the resource navigator as its part.
            if (action is ViewActionDelegate)
                typeof(ViewActionDelegate).GetProperty("View").SetValue(action, ShowView());
            else
                typeof(ObjectActionDelegate).GetProperty("Part").SetValue(action, ResourceNavigator.Instance);
            // The selection must be set before Run, because Run works on it. The triggering action
            // is passed as null.
            action.SelectionChanged(null, new StructuredSelection(element));
            action.Run(null);
        }

        /// <summary>
        /// Depth-first search in Controls order: a matching control is returned before its children
        /// are searched. Returns null when nothing matches, so callers that go on to use .Text or
        /// .PerformClick throw there.
        /// </summary>
        private static T Find<T>(Control parent, Func<T, bool> test) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                // A control of type T that fails the test still has its children searched, as does
                // any control of another type.
                T found = c as T != null && test((T)c) ? (T)c : Find(c, test);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Answers the type dialog with the type, a file or folder dialog with the path.</summary>
        private static void Answer(Form f, string type, string file)
        {
            // In the type-selection dialog, only the top-level nodes are compared with the type
            // name; First throws when none matches.
            if (f is DialogSelectType)
            {
                TreeView tree = Find<TreeView>(f, t => true);
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == type);
                Find<Button>(f, b => b.Text == "OK").PerformClick();
                return;
            }
            // A form whose private owner field holds a FolderBrowserDialog is taken to be the
            // folder picker. Setting SelectedPath and DialogResult.OK closes it with the chosen
            // folder.
            var owner = f.GetType().GetField("owner", Any);
            var folders = owner == null ? null : owner.GetValue(f) as FolderBrowserDialog;
            if (folders != null)
            {
                folders.SelectedPath = file;
                f.DialogResult = DialogResult.OK;
                return;
            }
            // Anything else is treated as a file dialog. Its file-name field is the editable combo
            // box of exactly the ComboBox type, so subclasses are skipped. The first button whose
            // text holds Save or Open then confirms it.
            Find<ComboBox>(f, c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            Find<Button>(f, b => b.Text.Contains("Save") || b.Text.Contains("Open")).PerformClick();
        }

        /// <summary>The text of a message box (Mono's form keeps it in a field).</summary>
        private static string MessageText(Form f)
        {
            // Returns null for a form without that field, e.g. one that is not a message box.
            // Tests then fail on the text they captured.
            var field = f.GetType().GetField("msgbox_text", Any);
            return field == null ? null : (string)field.GetValue(f);
        }

        /// <summary>A double click on the element in the gallery view's tree.</summary>
        private static IEditor Open(GalleryView view, object element)
        {
            // Selecting first matters, since the open event works on the viewer's current
            // selection.
            view.Viewer.Selection = new StructuredSelection(element);
            // FireOpen is the event a double click raises in the viewer.
            typeof(StructuredViewer).GetMethod("FireOpen", Any).Invoke(view.Viewer, null);
            // Returns whatever editor is active afterwards, which is not necessarily one this call
            // opened, so callers check its type.
            return GUIPlugin.Workbench.WorkbenchLayout.ActiveEditor;
        }

        /// <summary>Runs the item for the gallery file in the element's context sub-menu, as the navigator fills and shows it.</summary>
        private static void RunMenuItem(object element, string menuPath, string fileName)
        {
            // An empty menu is filled with the navigator's object contributions for the element,
            // as the context menu would be.
            var menu = new MenuManager();
            typeof(ObjectActionContributorManager).GetMethod("Contribute", Any).Invoke(ObjectActionContributorManager.Manager, new object[] { ResourceNavigator.Instance, menu, new StructuredSelection(element) });
            // menuPath walks sub-menus by identifier, e.g. "New/SectionMenu".
            var sub = (MenuManager)menu.FindMenuUsingPath(menuPath);
            // The gallery-file items are added only when the sub-menu is about to be shown, so
            // this must run before Items is read.
            typeof(MenuManager).GetMethod("FireAboutToShow", Any).Invoke(sub, null);
            // Items are named after the gallery file, e.g. "Scope.rtf". Single throws when the
            // file is missing from the menu or listed twice.
            sub.Items.OfType<ActionItem>().Single(i => i.Identifier == fileName).WrappedAction.Run();
        }

        /// <summary>Waits for the gallery watcher (it reports on a timer thread).</summary>
        private static bool WaitFor(Func<bool> condition)
        {
            // Checks at most 50 times with a 100 ms sleep and a message pump in between, about
            // five seconds in all.
            for (int i = 0; i < 50 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            // Checked once more after the loop, so a change that lands during the last sleep still
            // counts.
            return condition();
        }

        /// <summary>The one element the job adds to the list.</summary>
        private static T Added<T>(Func<T[]> items, Action job)
        {
            // Snapshot taken before the job. Except keeps what is new, e.g. before [A, B], after
            // [A, B, C] gives C. Single throws when the job added nothing, or more than one
            // element.
            T[] before = items();
            job();
            return items().Except(before).Single();
        }

        private static void Rename(GalleryView view, GalleryElement element, string label)
        {
            // Validation runs first, as when the label edit ends. A cancel fails the test before
            // OnValidated applies the name. The label leaves out the extension: "Task" gives
            // "Task.rtf".
            var edit = new TextCancelEventArgs(label);
            view.Viewer.EditProvider.OnValidating(element, edit);
            Assert.False(edit.Cancel);
            view.Viewer.EditProvider.OnValidated(element, new TextEventArgs(label));
        }

        [Fact]
        public void DefaultGallery_ShippedInStateFolder_SectionTemplateFromDefaultParts_ViewFollowsDisk()
        {
            // The library is expected as the "Library" folder inside the documentation plugin's
            // state location.
            string library = IOPath.Combine(DocumentationPlugin.Instance.StateLocation.ToOSString(), "Library");
            Assert.Equal(library, Gallery.Location.ToOSString());
            // Exactly six head folders, compared as sorted names.
            Assert.Equal(new[] { "Content Templates", "Default Parts", "Export Doclets", "Export Templates", "Mapper Files", "Section Templates" },
                Gallery.FolderChildren.Select(f => f.Location.LastSegment).OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "Doclet.rtf", "Mapper File.mapping", "Section.rtf" }, Files(GalleryRoot.DefaultsFolder));
            Assert.Equal(IOPath.Combine(library, "Default Parts", "Section.rtf"), DocumentationSection.SectionTemplatePath);
            // If the default mapping file is not a GalleryMappingFile, Assert.Empty gets null and
            // throws, so this line also checks its type.
            Assert.Empty(GalleryRoot.DefaultMappingFile is GalleryMappingFile m ? m.Mappings : null);
            ShowView().Viewer.Selection = new StructuredSelection(GalleryRoot.DefaultSectionFile);

            // The file is written with System.IO instead of the gallery's API, so only the gallery
            // watcher can make it appear in the model.
            string outside = Os(GalleryRoot.ContentTemplatesFolder, "Outside.documentation");
            File.WriteAllText(outside, "<documentation/>");
            // WaitFor is needed because the watcher reports on its own timer, both for the new
            // file and for its deletion.
            Assert.True(WaitFor(() => Files(GalleryRoot.ContentTemplatesFolder).Contains("Outside.documentation")));
            File.Delete(outside);
            Assert.True(WaitFor(() => !Files(GalleryRoot.ContentTemplatesFolder).Contains("Outside.documentation")));
        }

        [Fact]
        public void NewDoclet_Rename_Remove_WithUndoRedo()
        {
            GalleryView view = ShowView();
            GalleryFolder doclets = GalleryRoot.DocletsFolder;
            // Added returns the single new file that the NewDoclet job created.
            GalleryFile doclet = Added(() => doclets.FileChildren, () => Run(new NewDoclet(view), doclets));
            string name = doclet.Location.LastSegment;
            // A new doclet starts as a byte-for-byte text copy of the default doclet in Default
            // Parts.
            Assert.Equal(File.ReadAllText(GalleryRoot.DefaultDocletFile.Location.ToOSString()), File.ReadAllText(doclet.Location.ToOSString()));
            Stack.Undo();
            Assert.DoesNotContain(name, Files(doclets));
            Assert.False(File.Exists(Os(doclets, name)));
            Stack.Redo();
            Assert.True(File.Exists(Os(doclets, name)));

            // Looked up again by name after Redo, so the rest of the test does not depend on Redo
            // restoring the same object.
            doclet = doclets.FileChildren.Single(f => f.Location.LastSegment == name);
            Rename(view, doclet, "Task");
            Assert.Contains("Task.rtf", Files(doclets));
            // The rename moves the file on disk; no copy is left under the old name.
            Assert.False(File.Exists(Os(doclets, name)));
            Stack.Undo();
            Assert.Contains(name, Files(doclets));
            Stack.Redo();
            Assert.True(File.Exists(Os(doclets, "Task.rtf")));

            // RemoveItem is an object action delegate, so Run<T> gives it the navigator as its
            // part.
            Run<RemoveItem>(doclets.FileChildren.Single(f => f.Location.LastSegment == "Task.rtf"));
            Assert.DoesNotContain("Task.rtf", Files(doclets));
            Assert.False(File.Exists(Os(doclets, "Task.rtf")));
            Stack.Undo();
            Assert.Contains("Task.rtf", Files(doclets));
            Stack.Redo();
            Assert.DoesNotContain("Task.rtf", Files(doclets));
        }

        [Fact]
        public void RenameInPlace_BlankName_EndsTheEditAsACancel()
        {
            GalleryView view = ShowView();
            GalleryFolder doclets = GalleryRoot.DocletsFolder;
            GalleryFile doclet = Added(() => doclets.FileChildren, () => Run(new NewDoclet(view), doclets));
            // Both the doclets folder and the whole library are recorded, so the check covers a
            // rename that lands anywhere else in the gallery.
            string[] before = Files(doclets), library = Files(Gallery);
            // The workbench is shown for the in-place edit, because a Windows Forms TreeView edits
            // labels only once its window exists.
            GUIPlugin.OpenWorkbench().Show();
            Run<RenameItem>(doclet);
            var tree = (TreeView)view.Viewer.Control;
            // This local function hides the static Nodes method inside this test and enumerates
            // lazily.
            System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection c) => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
            // Tree nodes carry their gallery element in Tag.
            TreeNode node = Nodes(tree.Nodes).Single(n => n.Tag == doclet);
            Assert.True(node.IsEditing);
            // During a label edit, the edit box is the TreeView's only TextBox child.
            tree.Controls.OfType<TextBox>().Single().Text = "";
            // EndEdit(false) ends the edit without cancelling it, so the blank name is offered to
            // the tree as a real change.
            node.EndEdit(false);
            GUIPlugin.OpenWorkbench().Hide();
            Assert.Equal(before, Files(doclets));
            Assert.Equal(library, Files(Gallery));
        }

        [Fact]
        public void RemoveAndRename_EnabledByTheElementsAdapter_NotOnHeadFoldersOrDefaultParts()
        {
            GalleryView view = ShowView();
            GalleryFile doclet = Added(() => GalleryRoot.DocletsFolder.FileChildren, () => Run(new NewDoclet(view), GalleryRoot.DocletsFolder));
            // Reads Enabled from the view's menu items, found by full identifier, so the check
            // sees the state the view's own menus show.
            Func<string, bool> enabled = id => ((ActionItem)((IXTADOR.AM.GUI.Workbench.IViewSite)view.Site).ActionBars.MenuManager.Find("IXTADOR.AM.GUI.Documentation.Gallery." + id)).WrappedAction.Enabled;
            // A head folder and a Default Parts file must not allow remove or rename.
            foreach (GalleryElement fixedElement in new GalleryElement[] { GalleryRoot.DocletsFolder, GalleryRoot.DefaultDocletFile })
            {
                view.Viewer.Selection = new StructuredSelection(fixedElement);
                Assert.False(enabled("RemoveItem") || enabled("RenameItem"));
            }
            view.Viewer.Selection = new StructuredSelection(doclet);
            Assert.True(enabled("RemoveItem") && enabled("RenameItem"));
            // Removes the doclet this test created.
            Stack.Undo();
        }

        [Fact]
        public void NewSectionTemplate_ExportTemplate_MappingFile_Folder_WithUndoRedo()
        {
            GalleryView view = ShowView();
            GalleryFile section = Added(() => GalleryRoot.SectionTemplatesFolder.FileChildren, () => Run(new NewSectionTemplate(view), GalleryRoot.SectionTemplatesFolder));
            // A new section template is a copy of the section template in Default Parts.
            Assert.Equal(File.ReadAllText(DocumentationSection.SectionTemplatePath), File.ReadAllText(section.Location.ToOSString()));
            GalleryFile template = Added(() => GalleryRoot.ExportTemplatesFolder.FileChildren, () => Run(new NewExportTemplate(view), GalleryRoot.ExportTemplatesFolder));
            Assert.True(File.Exists(template.Location.ToOSString()));
            // FileExtension has no leading dot, while WordFileExtensions entries do.
            Assert.Contains("." + template.FileExtension, GalleryRoot.WordFileExtensions);
            GalleryMappingFile mapping = Added(() => GalleryRoot.MappingFilesFolder.MappingFiles, () => Run(new NewMappingFile(view), GalleryRoot.MappingFilesFolder));
            Assert.Equal(".mapping", IOPath.GetExtension(mapping.Location.ToOSString()));
            // NewFolder is an object action delegate, unlike the other New jobs, which are view
            // actions.
            GalleryFolder folder = Added(() => GalleryRoot.SectionTemplatesFolder.FolderChildren, () => Run<NewFolder>(GalleryRoot.SectionTemplatesFolder));
            Run<RemoveItem>(folder);
            Assert.False(Directory.Exists(folder.Location.ToOSString()));
            // Trace of the stack: 1 section, 2 export template, 3 mapping file, 4 folder, 5 remove
            // folder. This Undo reverses 5.
            Stack.Undo();
            Assert.True(Directory.Exists(folder.Location.ToOSString()));
            Assert.Contains(folder, GalleryRoot.SectionTemplatesFolder.FolderChildren);

            // Reverses 4, so the folder is gone again.
            Stack.Undo();
            Assert.False(Directory.Exists(folder.Location.ToOSString()));
            // Reverses 3.
            Stack.Undo();
            Assert.False(File.Exists(mapping.Location.ToOSString()));
            // Reverses 2; the element also leaves the model's list.
            Stack.Undo();
            Assert.False(File.Exists(template.Location.ToOSString()));
            Assert.DoesNotContain(template, GalleryRoot.ExportTemplatesFolder.FileChildren);
            // Redo brings back the same template element.
            Stack.Redo();
            Assert.Contains(template, GalleryRoot.ExportTemplatesFolder.FileChildren);
            Assert.True(File.Exists(template.Location.ToOSString()));
            // Undoes 2 again, then 1 with the next call.
            Stack.Undo();
            Stack.Undo();
            Assert.DoesNotContain(section, GalleryRoot.SectionTemplatesFolder.FileChildren);
            Assert.DoesNotContain(folder, GalleryRoot.SectionTemplatesFolder.FolderChildren);
            // Redo of 1 and a final Undo leave the stack where the test found it.
            Stack.Redo();
            Assert.True(File.Exists(section.Location.ToOSString()));
            Stack.Undo();
        }

        [Fact]
        public void LicenceCheck_HeadFolderWithThreeItems_RefusesNewItemWithMessage()
        {
            GalleryFolder head = GalleryRoot.ExportTemplatesFolder;
            // Children counts files and folders together, so the test expects the head folder to
            // start with at most three children. With one child, the loop adds two folders.
            int before = head.Children.Length;
            for (int i = before; i < 3; i++)
                Run<NewFolder>(head);
            Assert.Equal(3, head.Children.Length);
            string shown = null;
            // The fourth job is refused: its message box is read and closed, and nothing is added.
            WithDialog(f => { shown = MessageText(f); f.Close(); }, () => Run<NewFolder>(head));
            Assert.Equal(3, head.Children.Length);
            Assert.Contains(head.Label, shown);
            // Undoes only the folders this test added, using the same count as the loop that added
            // them.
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
            // Answering the file dialog with a doclet path that does not exist yet makes the job
            // create that doclet.
            WithDialog(f => Answer(f, "Activity", activity), () => Run(new NewMapping(view), mappings));
            Assert.True(File.Exists(activity));
            Assert.Equal(activity, Mapping(mappings, "Activity").Path.ToOSString());
            Assert.Contains("Activity doclet.rtf", File.ReadAllText(mappings.Location.ToOSString()));
            // A mapping opens in a MappingEditor. Saving it writes into the doclet the mapping
            // points to, not into the mapping file.
            var mappingEditor = Assert.IsType<MappingEditor>(Open(view, Mapping(mappings, "Activity")));
            mappingEditor.RtfControl.RtfContents = @"{\rtf1 Activity text\par}";
            mappingEditor.DoSave(null);
            Assert.Contains("Activity text", File.ReadAllText(activity));
            GUIPlugin.Workbench.WorkbenchLayout.CloseEditor(mappingEditor, false);
            string target = Temp("export-");
            // Export writes the mapping file at the top of the target folder and its doclets into
            // an "Export Doclets" subfolder.
            WithDialog(f => Answer(f, null, target), () => Run<Export>(mappings));
            string exported = IOPath.Combine(target, mappings.Location.LastSegment);
            Assert.True(File.Exists(IOPath.Combine(target, "Export Doclets", "Activity doclet.rtf")));
            // In the exported copy, the doclet attribute holds only the file name, not the full
            // path.
            Assert.Contains("doclet=\"Activity doclet.rtf\"", File.ReadAllText(exported));

            // The fully qualified name picks the view-action AddExistingMapping.
            WithDialog(f => Answer(f, "Pool", activity), () => Run(new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.AddExistingMapping(view), mappings));
            Assert.Equal(activity, Mapping(mappings, "Pool").Path.ToOSString());

            string other = Os(GalleryRoot.DocletsFolder, "Other.rtf");
            File.Copy(activity, other);
            view.Viewer.Selection = new StructuredSelection(Mapping(mappings, "Pool"));
            // The browse button of the view's detail control changes the selected mapping's
            // doclet. The change is undoable, as the next Undo shows.
            WithDialog(f => Answer(f, null, other), () => Do("btnBrowse_Click", view.Control));
            Assert.Equal(other, Mapping(mappings, "Pool").Path.ToOSString());
            Stack.Undo();
            Assert.Equal(activity, Mapping(mappings, "Pool").Path.ToOSString());

            GalleryFile docletFile = null;
            // WaitFor is used because the watcher has to report the doclet file before it can be
            // renamed from the tree.
            Assert.True(WaitFor(() => (docletFile = GalleryRoot.DocletsFolder.FileChildren.FirstOrDefault(f => f.Location.ToOSString() == activity)) != null));
            string offered = null;
            // Renaming a doclet that mappings use brings up a ListSelectionDialog. Pressing OK
            // lets the rename update those mappings.
            WithDialog(f => { offered = f.GetType().Name; Find<Button>(f, b => b.Text == "OK").PerformClick(); }, () => Rename(view, docletFile, "Renamed"));
            Assert.Equal("ListSelectionDialog", offered);
            Assert.Equal(Os(GalleryRoot.DocletsFolder, "Renamed.rtf"), Mapping(mappings, "Pool").Path.ToOSString());
            Assert.Contains("Renamed.rtf", File.ReadAllText(mappings.Location.ToOSString()));
            // One Undo reverses both the file rename and the mapping path change.
            Stack.Undo();
            Assert.Equal(activity, Mapping(mappings, "Pool").Path.ToOSString());
            Assert.True(File.Exists(activity));

            Run<RemoveItem>(Mapping(mappings, "Pool"));
            Assert.DoesNotContain("\"Pool\"", File.ReadAllText(mappings.Location.ToOSString()));
            Stack.Undo();
            Assert.Contains("\"Pool\"", File.ReadAllText(mappings.Location.ToOSString()));
            // The removed mapping comes back next to Activity, and no duplicate appears.
            Assert.Equal(new[] { "Activity", "Pool" }, mappings.Mappings.Select(m => m.Type).OrderBy(t => t).ToArray());
            File.Delete(other);
            // These two undo AddExistingMapping and NewMapping. The browse change, the rename and
            // the removal were each undone already.
            Stack.Undo();
            Stack.Undo();
            Assert.Empty(mappings.Mappings);
            File.Delete(activity);
            // Undoes the mapping file's creation, so the import below cannot reuse it.
            Stack.Undo();
            Assert.False(File.Exists(mappings.Location.ToOSString()));

            // Importing the exported mapping file restores the mapping and copies its doclet back
            // from Export Doclets into the doclets folder, which was deleted above.
            WithDialog(f => Answer(f, null, exported), () => Run<Import>(GalleryRoot.MappingFilesFolder));
            GalleryMappingFile back = GalleryRoot.MappingFilesFolder.MappingFiles.Single(m => m.Location.LastSegment == mappings.Location.LastSegment);
            Assert.Equal(activity, Mapping(back, "Activity").Path.ToOSString());
            Assert.True(File.Exists(activity));
            File.Delete(activity);
            File.Delete(back.Location.ToOSString());
        }

        [Fact]
        public void ExportImportMappingFile_TwoTypesOnOneDoclet_BothComeBackMappedToIt()
        {
            GalleryView view = ShowView();
            GalleryMappingFile mappings = Added(() => GalleryRoot.MappingFilesFolder.MappingFiles, () => Run(new NewMappingFile(view), GalleryRoot.MappingFilesFolder));
            string doclet = Os(GalleryRoot.DocletsFolder, "Shared doclet.rtf");
            WithDialog(f => Answer(f, "Activity", doclet), () => Run(new NewMapping(view), mappings));
            // Both types point at the same doclet path.
            WithDialog(f => Answer(f, "Pool", doclet), () => Run(new IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.AddExistingMapping(view), mappings));
            string target = Temp("export-");
            WithDialog(f => Answer(f, null, target), () => Run<Export>(mappings));
            string exported = IOPath.Combine(target, mappings.Location.LastSegment);
            Assert.Contains("\"Pool\"", File.ReadAllText(exported));
            // A doclet shared by two mappings is exported only once.
            Assert.Single(Directory.GetFiles(IOPath.Combine(target, "Export Doclets")));
            // Undoes AddExistingMapping, NewMapping and the mapping file, in that order.
            Stack.Undo();
            Stack.Undo();
            Stack.Undo();
            File.Delete(doclet);
            Assert.False(File.Exists(mappings.Location.ToOSString()));

            WithDialog(f => Answer(f, null, exported), () => Run<Import>(GalleryRoot.MappingFilesFolder));
            GalleryMappingFile back = GalleryRoot.MappingFilesFolder.MappingFiles.Single(m => m.Location.LastSegment == mappings.Location.LastSegment);
            Assert.Equal(doclet, Mapping(back, "Activity").Path.ToOSString());
            Assert.Equal(doclet, Mapping(back, "Pool").Path.ToOSString());
            Assert.True(File.Exists(doclet));

            // The doclet now exists with other contents, so the second import finds its target
            // already in place.
            File.WriteAllText(doclet, "kept");
            File.Delete(back.Location.ToOSString());
            // Refresh makes the gallery drop the mapping file deleted on disk before the next
            // import.
            Run<Refresh>(Gallery);
            // The file dialog gets the exported path. In the ListSelectionDialog, deselecting all
            // before OK declines the offered overwrites; the doclet keeps "kept" while the mapping
            // still comes back.
            WithDialog(f => { if (f.GetType().Name != "ListSelectionDialog") Answer(f, null, exported); else foreach (string b in new[] { "Deselect All", "OK" }) Find<Button>(f, x => x.Text == b).PerformClick(); },
                () => Run<Import>(GalleryRoot.MappingFilesFolder));
            back = GalleryRoot.MappingFilesFolder.MappingFiles.Single(m => m.Location.LastSegment == mappings.Location.LastSegment);
            Assert.Equal(doclet, Mapping(back, "Pool").Path.ToOSString());
            Assert.Equal("kept", File.ReadAllText(doclet));
            File.Delete(doclet);
            File.Delete(back.Location.ToOSString());
            Directory.Delete(target, true);
            Run<Refresh>(Gallery);
        }

        [Fact]
        public void ImportFiles_ExportFolder_ExportMappingFile_ExportGallery_ImportGalleryRefused()
        {
            // The source file sits outside the gallery, under a unique name.
            string source = IOPath.Combine(IOPath.GetTempPath(), "Imported " + Guid.NewGuid().ToString("N") + ".rtf");
            File.WriteAllText(source, @"{\rtf1 Imported\par}");
            GalleryFolder sections = GalleryRoot.SectionTemplatesFolder;
            WithDialog(f => Answer(f, null, source), () => Run<Import>(sections));
            string imported = Os(sections, IOPath.GetFileName(source));
            Assert.Equal(File.ReadAllText(source), File.ReadAllText(imported));
            Assert.Contains(IOPath.GetFileName(source), Files(sections));

            string target = Temp("export-");
            WithDialog(f => Answer(f, null, target), () => Run<Export>(sections));
            // Searched recursively, because the export may put the file inside a folder named
            // after the exported one.
            Assert.Single(Directory.GetFiles(target, IOPath.GetFileName(source), SearchOption.AllDirectories));

            target = Temp("export-");
            WithDialog(f => Answer(f, null, target), () => Run<ExportGallery>(Gallery));
            Assert.True(File.Exists(IOPath.Combine(target, "Default Parts", "Section.rtf")));
            Assert.True(File.Exists(IOPath.Combine(target, "Section Templates", IOPath.GetFileName(source))));
            // The ".." resolves to the target's "Default Parts", so this checks the default
            // mapping file under that name.
            Assert.True(File.Exists(IOPath.Combine(target, "Mapper Files", "..", "Default Parts", "Mapper File.mapping")));
            File.Delete(imported);

            // Both gallery-wide imports are refused with a message box; only its non-empty text is
            // checked.
            foreach (Action import in new Action[] { () => Run<ImportGallery>(Gallery), () => Run<ImportDefaultGallery>(Gallery) })
            {
                string shown = null;
                WithDialog(f => { shown = MessageText(f); f.Close(); }, import);
                Assert.False(string.IsNullOrEmpty(shown));
            }
        }

        [Fact]
        public void DoubleClickRtf_OpensRTFEditor_EditSaved()
        {
            GalleryView view = ShowView();
            GalleryFile doclet = Added(() => GalleryRoot.DocletsFolder.FileChildren, () => Run(new NewDoclet(view), GalleryRoot.DocletsFolder));
            // An .rtf file from the tree opens in the RTFEditor.
            var editor = Assert.IsType<RTFEditor>(Open(view, doclet));
            editor.RtfControl.RtfContents = @"{\rtf1 Edited doclet\par}";
            editor.DoSave(null);
            Assert.Contains("Edited doclet", File.ReadAllText(doclet.Location.ToOSString()));
            GUIPlugin.Workbench.WorkbenchLayout.CloseEditor(editor, false);
            // Removes the new doclet and its file.
            Stack.Undo();
            Assert.False(File.Exists(doclet.Location.ToOSString()));
        }

        [Fact]
        public void PreferencesGalleryFolder_MoveReloadsFromNewPlace_ErrorState_SetDefaultBringsItBack()
        {
            GalleryView view = ShowView();
            string home = Gallery.Location.ToOSString();
            var page = new IXTADOR.AM.GUI.Documentation.Preferences.PreferencesPage();
            // The load and save handlers are private methods on the page's base class and are
            // called by reflection.
            Action<string> call = m => typeof(IXTADOR.AM.GUI.AbstractPreferencePage).GetMethod(m, Any).Invoke(page, null);
            // The view's private error flag, read after every save.
            Func<bool> inError = () => (bool)typeof(GalleryView).GetField("inError", Any).GetValue(view);
            // Fills the page from the current preferences before any change.
            call("LoadFromPreferences");
            string moved = Temp("gallery-");
            try
            {
                WithDialog(f => Answer(f, null, moved), () => Do("buttonBrowse_Click", page.Control));
                // Saving moves the gallery. The new folder gets the head folders, but its Default
                // Parts stays empty.
                call("SaveToPreferences");
                Assert.Equal(moved, Gallery.Location.ToOSString());
                Assert.True(Directory.Exists(IOPath.Combine(moved, "Export Doclets")));
                Assert.Empty(GalleryRoot.DefaultsFolder.Children);
                Assert.False(inError());

                string noDefaults = Temp("gallery-");
                // A plain file named "Default Parts" takes that name. The other head folders are
                // still created, while DefaultsFolder becomes null.
                File.WriteAllText(IOPath.Combine(noDefaults, "Default Parts"), "");
                Find<TextBox>(page.Control, t => true).Text = noDefaults;
                call("SaveToPreferences");
                Assert.True(Directory.Exists(IOPath.Combine(noDefaults, "Export Doclets")));
                Assert.Null(GalleryRoot.DefaultsFolder);

                // A path below a regular file cannot be created, so the gallery does not exist on
                // disk and the view goes into its error state.
                string blocked = IOPath.Combine(moved, "file");
                File.WriteAllText(blocked, "");
                Find<TextBox>(page.Control, t => true).Text = IOPath.Combine(blocked, "Library");
                call("SaveToPreferences");
                Assert.False(Gallery.ExistsOnDisk);
                Assert.True(inError());
            }
            finally
            {
                // Runs even when an assertion above fails, so the tests after this one find the
                // gallery back in its home folder.
                Do("buttonSetDefault_Click", page.Control);
                call("SaveToPreferences");
            }
            Assert.Equal(home, Gallery.Location.ToOSString());
            Assert.False(inError());
            // Back home, the three default parts are listed again.
            Assert.Equal(new[] { "Doclet.rtf", "Mapper File.mapping", "Section.rtf" }, Files(GalleryRoot.DefaultsFolder));
        }

        [Fact]
        public void ExportSectionAndFileToGallery_NewFromGalleryMenus_NewDocumentationFromContentTemplate()
        {
            IProject project = ResourcesPlugin.Workspace.FindProject("Project");
            string uri = IOPath.Combine(TestPlatform.ProjectFolder, "Guide.documentation");
            var file = (IFile)new AddDocumentationFile().Create(project.RootFolder, uri);
            GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(new FileEditorInput(file), "IXTADOR.AM.GUI.Documentation.DocumentationFileEditor");
            DocumentationRoot root = DocumentationFileManager.GetRoot(file);
            // A section with RTF text, added to a new documentation file that is open in its
            // editor.
            var section = new DocumentationSection("Scope", @"{\rtf1 Scope text\par}");
            root.Add(section);

            Run<ExportSectionToGallery>(section);
            string sectionTemplate = Os(GalleryRoot.SectionTemplatesFolder, "Scope.rtf");
            Assert.Contains("Scope text", File.ReadAllText(sectionTemplate));
            Run<ExportContentToGallery>(section);
            // Exporting content to the gallery leaves the section in its documentation tree.
            Assert.Same(root, section.Root);
            string content = Os(GalleryRoot.ContentTemplatesFolder, "Scope.documentation");
            Assert.Contains("Scope", File.ReadAllText(content));
            Run<ExportDocumentationFileAsContentTemplate>(file);
            string fileTemplate = Os(GalleryRoot.ContentTemplatesFolder, "Guide.documentation");
            Assert.True(File.Exists(fileTemplate));
            // Refresh so the gallery lists the three exported files before the menus are built.
            Run<Refresh>(Gallery);

            RunMenuItem(file, "New/SectionMenu", "Scope.rtf");
            // The section from the template becomes the second child, after Scope, and carries the
            // template's text.
            Assert.Equal(2, root.Children.Length);
            Assert.Contains("Scope text", ((DocumentationSection)root.Children[1]).Description);
            RunMenuItem(file, "New/ContentMenu", "Scope.documentation");
            Assert.Equal(3, root.Children.Length);

            GalleryFile template = Added(() => GalleryRoot.ExportTemplatesFolder.FileChildren, () => Run(new NewExportTemplate(ShowView()), GalleryRoot.ExportTemplatesFolder));
            RunMenuItem(file, "New/TemplateMenu", template.Location.LastSegment);
            // An export template from the menu adds a DocumentationLink marked as a template as
            // the fourth child.
            var link = Assert.IsType<DocumentationLink>(root.Children[3]);
            Assert.True(link.IsTemplate);
            // Removes the link. The next Undo reverses the job before it.
            Stack.Undo();
            Assert.Equal(3, root.Children.Length);
            Stack.Undo();

            // The content collection is created in the project folder. Guide.documentation already
            // exists there, so the new file gets the name "Guide (2).documentation".
            RunMenuItem(project, "New/ContentCollection", "Guide.documentation");
            string created = IOPath.Combine(TestPlatform.ProjectFolder, "Guide (2).documentation");
            // On failure, the message lists the files actually present in the project folder.
            Assert.True(File.Exists(created), string.Join(",", Directory.GetFiles(TestPlatform.ProjectFolder)));
            Assert.Contains("Scope", File.ReadAllText(created));

            foreach (string f in new[] { sectionTemplate, content, fileTemplate })
                File.Delete(f);
            // Refresh so the model forgets the files deleted on disk.
            Run<Refresh>(Gallery);
            Assert.DoesNotContain("Scope.rtf", Files(GalleryRoot.SectionTemplatesFolder));
        }

        [Fact]
        public void CopyPaste_CutPaste_IntoGalleryFolder()
        {
            GalleryView view = ShowView();
            GalleryFolder head = GalleryRoot.SectionTemplatesFolder;
            GalleryFolder folder = Added(() => head.FolderChildren, () => Run<NewFolder>(head));
            GalleryFile file = Added(() => head.FileChildren, () => Run(new NewSectionTemplate(view), head));
            string name = file.Location.LastSegment;
            try
            {
                Run(new CopyActionHandler(view), file);
                Run(new PasteActionHandler(view), folder);
                Assert.True(File.Exists(Os(folder, name)));
                // Copy and paste leaves the source in place.
                Assert.True(File.Exists(file.Location.ToOSString()));
                File.Delete(Os(folder, name));
                Run<Refresh>(Gallery);

                // File and folder are looked up again after Refresh, so the tree's current
                // elements are used.
                file = GalleryRoot.SectionTemplatesFolder.FileChildren.Single(f => f.Location.LastSegment == name);
                folder = GalleryRoot.SectionTemplatesFolder.FolderChildren.Single(f => f.Location.Equals(folder.Location));
                Run(new CutActionHandler(view), file);
                Run(new PasteActionHandler(view), folder);
                Assert.True(File.Exists(Os(folder, name)));
                // Cut and paste moves the file out of the head folder.
                Assert.False(File.Exists(file.Location.ToOSString()));

                string outside = Temp("outside-");
                Directory.CreateDirectory(IOPath.Combine(outside, "Sub"));
                var paths = new System.Collections.Specialized.StringCollection();
                foreach (string path in new[] { "Pasted.rtf", "Skipped.txt", IOPath.Combine("Sub", "Inner.rtf") })
                    File.WriteAllText(IOPath.Combine(outside, path), @"{\rtf1 Pasted\par}");
                // Files and a folder are put on the clipboard as a file drop list, as a file
                // manager's copy would.
                paths.AddRange(new[] { IOPath.Combine(outside, "Pasted.rtf"), IOPath.Combine(outside, "Skipped.txt"), IOPath.Combine(outside, "Sub") });
                Clipboard.SetFileDropList(paths);
                Run(new PasteActionHandler(view), folder);
                Assert.True(File.Exists(Os(folder, "Pasted.rtf")));
                // The .txt file is skipped, while .rtf files are pasted, including those inside
                // the pasted folder.
                Assert.False(File.Exists(Os(folder, "Skipped.txt")));
                Assert.True(File.Exists(IOPath.Combine(Os(folder, "Sub"), "Inner.rtf")));
                Directory.Delete(outside, true);
            }
            finally
            {
                Directory.Delete(folder.Location.ToOSString(), true);
                // After the cut, nothing remains at the old path, and File.Delete does not throw
                // for a missing file.
                File.Delete(file.Location.ToOSString());
                Run<Refresh>(Gallery);
            }
        }

        [Fact]
        public void NewProjectData_EditProjectData_PickModelObjectsAndMappingFile()
        {
            IProject project = ResourcesPlugin.Workspace.FindProject("Project");
            // A small model with a diagram, pool, lane and task, so the dialog's tree has several
            // levels to pick from.
            File.WriteAllText(IOPath.Combine(TestPlatform.ProjectFolder, "data.model"), "<model><diagram id=\"1\" name=\"Orders\"><pool id=\"2\" name=\"Company\">" +
                "<lane id=\"3\" name=\"Desk\"><task id=\"4\" name=\"Check order\"/></lane></pool></diagram></model>");
            IFile model = project.FindFile("data.model");
            // The model is opened, so its objects can be offered in the project data dialog.
            ResourcesPlugin.StructuredFileTypeManager.GetManager(model).Open(model, null);
            var file = (IFile)new AddDocumentationFile().Create(project.RootFolder, IOPath.Combine(TestPlatform.ProjectFolder, "data.documentation"));
            GUIPlugin.Workbench.WorkbenchLayout.OpenEditor(new FileEditorInput(file), "IXTADOR.AM.GUI.Documentation.DocumentationFileEditor");
            GalleryMappingFile mappings = Added(() => GalleryRoot.MappingFilesFolder.MappingFiles, () => Run(new NewMappingFile(ShowView()), GalleryRoot.MappingFilesFolder));
            Action<Form, string> check = (f, label) =>
            {
                TreeView tree = Find<TreeView>(f, t => true);
                // Six passes, so nodes that appear when their parent expands are expanded on a
                // later pass. Nodes returns a snapshot, so expanding does not change the
                // collection being enumerated.
                for (int i = 0; i < 6; i++)
                    foreach (TreeNode n in Nodes(tree.Nodes))
                        n.Expand();
                foreach (TreeNode n in Nodes(tree.Nodes))
                    n.Checked = n.Text == label && Within(n, "data");
                // The combo box index is taken as the mapping file's index in MappingFiles.
                Find<ComboBox>(f, c => true).SelectedIndex = Array.IndexOf(GalleryRoot.MappingFilesFolder.MappingFiles, mappings);
                Find<Button>(f, b => b.DialogResult == DialogResult.OK).PerformClick();
            };
            try
            {
                WithDialog(f => check(f, "Check order"), () => Run<NewProjectData>(file));
                // The new project data is found as the single DocumentationProjectData child.
                var data = DocumentationFileManager.GetRoot(file).Children.OfType<DocumentationProjectData>().Single();
                Assert.Same(mappings, data.MappingFile);
                Assert.Equal("Check order", Assert.Single(data.Objects).ToString());
                // Editing keeps one data element and replaces its objects with the newly checked
                // one.
                WithDialog(f => check(f, "Desk"), () => Run<EditProjectData>(data));
                Assert.Equal("Desk", Assert.Single(data.Objects).ToString());
            }
            finally
            {
                File.Delete(mappings.Location.ToOSString());
                Run<Refresh>(Gallery);
            }
        }

        /// <summary>
        /// True when the node or any ancestor's text starts with the given prefix. A null parent
        /// ends the recursion with false. E.g. a node whose grandparent is "data.model" is within
        /// "data".
        /// </summary>
        private static bool Within(TreeNode n, string file) { return n != null && (n.Text.StartsWith(file) || Within(n.Parent, file)); }

        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            // Pre-order: each node comes before its children. ToArray returns a snapshot, so
            // callers may expand or check nodes while looping over it.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes))).ToArray();
        }
    }
}
