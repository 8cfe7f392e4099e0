/*
 * Checks one start-up path of the whole platform. The plugin registry must hold the documentation
 * core, documentation GUI and SOX plugins, each with its plugin object loaded. The workbench
 * layout must open the gallery view, the SOX view and a documentation editor by identifier. The
 * navigator's workbench adapter must list a file's sections by label in the order they were added.
 * The documentation file is written with the writer class directly and then found through the
 * workspace.
 */
using System.IO;
using System.Linq;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using Path = System.IO.Path;
using IXTADOR.AM.GUI.Documentation;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Plugin;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.Views;
using Xunit;
using RuntimePath = IXTADOR.AM.Core.Runtime.Path;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartPlatform_LoadsThreePlugins_ResolvesExtensions_NavigatorShowsSections()
        {
            Assert.NotNull(TestPlatform.Workspace);
            var ids = Platform.PluginRegistry.PluginDescriptors.Select(d => d.Identifier).ToArray();
            Assert.Contains(DocumentationPlugin.Identifier, ids);
            Assert.Contains("IXTADOR.AM.GUI.Documentation", ids);
            Assert.Contains("IXTADOR.AM.SOXC", ids);
            // Every registered descriptor, not only the three named above, must have a loaded
            // plugin object.
            Assert.All(Platform.PluginRegistry.PluginDescriptors, d => Assert.NotNull(d.Plugin));

            var layout = GUIPlugin.Workbench.WorkbenchLayout;
            Assert.IsType<GalleryView>(layout.ShowView(GalleryView.Identifier));
            Assert.IsType<SOXView>(layout.ShowView("IXTADOR.AM.SOXC.Views.SOXView"));

            string uri = Path.Combine(TestPlatform.ProjectFolder, "start.documentation");
            var root = new DocumentationRoot();
            root.Add(new DocumentationSection("First"));
            root.Add(new DocumentationSection("Second"));
            new DocumentationFileWriter(root).Write(uri, null);
            // The writer puts the file on disk by OS path; the workspace lookup by relative path
            // must then find it in the project.
            var file = ResourcesPlugin.Workspace.FindProject("Project").FindFile(new RuntimePath("start.documentation"));

            var editor = layout.OpenEditor(new FileEditorInput(file), "IXTADOR.AM.GUI.Documentation.DocumentationFileEditor");
            Assert.IsType<DocumentationFileEditor>(editor);
            var adapter = (IWorkbenchAdapter)Platform.AdapterManager.GetAdapter(file, typeof(IWorkbenchAdapter));
            var children = adapter.GetChildren(file);
            // A child's label is asked of the file's adapter first, and of the child's own adapter
            // when that returns null.
            Assert.Equal(new[] { "First", "Second" }, children.Select(c => adapter.GetLabel(c) ?? ((IWorkbenchAdapter)Platform.AdapterManager.GetAdapter(c, typeof(IWorkbenchAdapter))).GetLabel(c)));
        }
    }
}
