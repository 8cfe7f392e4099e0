/*
 * Tests two ways the SOX plugin stores data in the shared test workspace. In the first, a risk
 * catalogue is written as XML and read back through the manager that the structured file type
 * registry picks for it. In the second, a SOX bag attached to a task in a model file must survive
 * closing and reopening that file. Both tests write the file to disk first and then look it up
 * through the workspace.
 */
using System.Collections;
using System.IO;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.SOXC;
using IXTADOR.AM.SOXC.RiskControl;
using Xunit;
using RuntimePath = IXTADOR.AM.Core.Runtime.Path;

namespace Tests
{
    public class SoxTests
    {
        /// <summary>
        /// Writes the text straight into the project folder on disk, then asks the workspace
        /// project for a file of the same name; the returned handle is what the managers work on.
        /// </summary>
        private static IFile WriteProjectFile(string name, string text)
        {
            File.WriteAllText(Path.Combine(TestPlatform.ProjectFolder, name), text);
            return ResourcesPlugin.Workspace.FindProject("Project").FindFile(new RuntimePath(name));
        }

        [Fact]
        public void RiskCatalogue_RoundTripsThroughRiskFileManager()
        {
            Assert.NotNull(TestPlatform.Workspace);
            var risk = new Risk(7, "Fraud", "Payments without approval");
            IFile file = WriteProjectFile("catalogue.csoxrisks", Risk.ToXml(new RiskBag(new ArrayList { risk })));
            var manager = ResourcesPlugin.StructuredFileTypeManager.GetManager(file);
            // The registry chooses the manager for this file, and the element and XPath checks
            // below assume it is the risk manager.
            Assert.IsType<RiskFileManager>(manager);

            manager.Open(file, null);

            var read = (Risk)Assert.Single(manager.GetElements(file));
            Assert.Equal("Fraud", read.RiskName);
            Assert.Equal("Payments without approval", read.RiskDescription);
            // Turning the risk into an XPath and resolving that XPath must give back the same
            // instance, not just an equal one.
            Assert.Same(read, manager.GetObjectFromXPath(file, manager.GetXPathFromObject(file, read)));
        }

        [Fact]
        public void SoxBag_RoundTripsThroughModelObject()
        {
            Assert.NotNull(TestPlatform.Workspace);
            IFile file = WriteProjectFile("sox.model",
                "<model><diagram id=\"1\" name=\"Orders\"><pool id=\"2\" name=\"Company\"><task id=\"3\" name=\"Check order\"/></pool></diagram></model>");
            var manager = ResourcesPlugin.StructuredFileTypeManager.GetManager(file);
            manager.Open(file, null);
            var task = (BPD_Base)ModelFileManager.GetTree(file).FindByID("3")[0];

            SOXBag bag = SOXManager.BagFromHostObject(task);
            // A bag taken from a task that holds no SOX data yet reports itself as not connected.
            Assert.False(bag.IsConnected);
            bag.Responsible = "Ann";
            Assert.True(SOXManager.BagToHostObject(bag));

            // Closing and reopening rebuilds the tree, so the task and bag checked below come from
            // the reloaded file and are distinct from the bag written above.
            manager.Close(file, null);
            manager.Open(file, null);
            var reread = (BPD_Base)ModelFileManager.GetTree(file).FindByID("3")[0];
            SOXBag again = SOXManager.BagFromHostObject(reread);
            Assert.NotSame(bag, again);
            Assert.True(again.IsConnected);
            Assert.Equal("Ann", again.Responsible);
        }
    }
}
