using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Model;

namespace IXTADOR.AM.GUI.Documentation
{
	/// <summary>
	/// A workbench adapter for documentation objects.
	/// </summary>
	public class DocumentationWorkbenchAdapter : WorkbenchAdapter
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of <see cref="DocumentationWorkbenchAdapter"/>.
		/// </summary>
		/// <param name="treeAdapter">A reference to the tree adapter for this instance.</param>
		public DocumentationWorkbenchAdapter(IDelayedTreeAdapter treeAdapter) : base(treeAdapter) { }

		#endregion

		#region Image Handling

		/// <summary>
		/// Obtains the image descriptor for the given adapted instance.
		/// </summary>
		/// <param name="adapted">The object whose decorated image to obtain.</param>
		/// <returns>
		/// The <see cref="ImageDescriptor"/> for the decorated image.
		/// </returns>
		public override ImageDescriptor GetImageDescriptor(object adapted)
		{
			// The order of the checks decides the icon; anything not matched, including a link
			// that is neither image, document nor template, falls through to the error icon.
			if(adapted is DocumentationSection)
			{
				return ImageDescriptor.FromXmlAttribute(
					"IXTADOR.AM.GUI.Documentation", "ireg:WorkbenchIcons/Page-white");
			}
			else if(adapted is DocumentationLink)
			{
				// A link is tested as image, then document, then template, so a link with several
				// of these flags gets the first icon that matches.
				DocumentationLink link = (DocumentationLink)adapted;
				if(link.IsImage)
				{
					return ImageDescriptor.FromXmlAttribute(
						"IXTADOR.AM.GUI.Documentation", "ireg:WorkbenchIcons/Image-link");
				}
				else if(link.IsDocument)
				{
					return ImageDescriptor.FromXmlAttribute(
						"IXTADOR.AM.GUI.Documentation", "ireg:WorkbenchIcons/Page-white-link");
				}
				else if(link.IsTemplate)
				{
					return ImageDescriptor.FromXmlAttribute(
						"IXTADOR.AM.GUI.Documentation", "ireg:WorkbenchIcons/Page-link");
				}
			}
			else if(adapted is DocumentationProjectData)
			{
				return ImageDescriptor.FromXmlAttribute(
					"IXTADOR.AM.GUI.Documentation", "ireg:WorkbenchIcons/Database-link");
			}

			// Fallback icon for unknown objects and for links of no recognised kind.
			return ImageDescriptor.FromXmlAttribute(
					"IXTADOR.AM.GUI.Documentation", "ireg:WorkbenchIcons/Page-white-error");
		}

		#endregion
	}
}
