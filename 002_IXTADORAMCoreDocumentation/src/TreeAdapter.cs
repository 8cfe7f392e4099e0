/*
 * Lets a generic tree view walk the documentation tree, with container children as child nodes and
 * element names as labels.
 */
using System;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Themes;

using Os = IXTADOR.AM.Core.AMDOS.OperatingSystem;

namespace IXTADOR.AM.Core.Documentation
{
	/// <summary>
	/// The DocumentationElement tree adapter
	/// </summary>
	public class TreeAdapter : IXTADOR.AM.Core.Runtime.TreeAdapter
	{
		public override object GetParent(object adapted)
		{
			DocumentationElement element = adapted as DocumentationElement;
			object parent = element != null ? element.Parent : null;
			// In place of a root, the object that DocumentationFileManager.GetFile returns for it
			// is given as parent.
			if (parent is DocumentationRoot)
				parent = DocumentationFileManager.GetFile((DocumentationRoot)parent);
			return parent;
		}

		public override bool HasChildren(object adapted)
		{
			if (!(adapted is DocumentationContainer))
				return false;

			// Children copies the list into an array, and only its length is used here.
			return ((DocumentationContainer)adapted).Children.Length > 0;
		}

		public override object[] GetChildren(object adapted)
		{
			// Non-containers, null included, get the base class's EmptyChildren.
			if (!(adapted is DocumentationContainer))
				return EmptyChildren;

			return ((DocumentationContainer)adapted).Children;
		}

		public override string GetLabel(object adapted)
		{
			if (!(adapted is DocumentationElement))
				return null;

			return ((DocumentationElement)adapted).Name;
		}
	}
}
