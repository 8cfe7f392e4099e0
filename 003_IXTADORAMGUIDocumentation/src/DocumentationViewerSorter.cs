/*
 * Orders documentation elements by their position in the child list of the first element's parent:
 * whichever of the two is met first in that list sorts first.
 */
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation
{
	internal class DocumentationViewerSorter : ViewerSorter
	{
		public override int Compare(Viewer viewer, object element1, object element2)
		{
			DocumentationElement document1 = element1 as DocumentationElement;
			DocumentationContainer parent = document1 == null ? null : document1.Parent;
			// Elements with no parent, and a first argument that is not a documentation element,
			// compare as equal.
			if (parent == null)
				return 0;
			
			foreach (DocumentationElement child in parent.Children) {
				if (child == element1)
					return -1;
				if (child == element2)
					return 1;
			}
			
			return 0;
		}
	}
}
