/*
 * Checks the documentation tree model on its own: three sections are added to a root, moved and
 * removed, while every root event is logged into a list and the root's dirty flag is watched.
 */
using System.Collections.Generic;
using System.Linq;
using IXTADOR.AM.Core.Documentation;
using Xunit;

namespace Tests
{
    public class DocumentationModelTests
    {
        [Fact]
        public void BuildDocumentationTree_AddMoveUpRemove_KeepsOrderAndMarksRootDirty()
        {
            Assert.NotNull(TestPlatform.Workspace);
            var root = new DocumentationRoot();
            var events = new List<string>();
            root.ElementAdded += (s, e) => events.Add("added " + e.Element.Name);
            root.ElementMovedUpDown += (s, e) => events.Add("moved " + e.Element.Name);
            root.ElementRemoved += (s, e) => events.Add("removed " + e.Element.Name);
            var a = new DocumentationSection("A");
            var b = new DocumentationSection("B");
            var c = new DocumentationSection("C");
            root.Add(a);
            root.Add(b);
            root.Add(c);
            root.Dirty = false;

            // Order A, B, C becomes A, C, B; A is then first, so its move up returns false and
            // logs no event, and removing it leaves C, B.
            Assert.True(root.MoveUp(c));
            Assert.False(root.MoveUp(a));
            root.Remove(a);

            Assert.Equal(new[] { "C", "B" }, root.Children.Select(x => x.Name));
            Assert.True(root.Dirty);
            Assert.Equal(new[] { "added A", "added B", "added C", "moved C", "removed A" }, events);
        }
    }
}
