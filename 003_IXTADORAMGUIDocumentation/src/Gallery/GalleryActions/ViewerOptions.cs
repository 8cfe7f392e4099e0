using System;

using IXTADOR.AM.Core.Documentation.Gallery;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions
{
	/// <summary>
	/// Defines viewer options for the result of a <see cref="GalleryActionBase" />.
	/// </summary>
	[Flags]
	public enum ViewerOptions
	{
		/// <summary>
		/// Doesn't define any options.
		/// </summary>
		None = 0,
		/// <summary>
		/// The edit text box to appear in to viewer.  This asks the <see cref="IDocumentationElement" />
		/// to handle the <see cref="IDocumentationElement.BeginEdit()" /> call.
		/// </summary>
		BeginEdit = 0x00000001,
		/// <summary>
		/// Refresh the source of the action.
		/// </summary>
		RefreshParent = 0x00000002,
		/// <summary>
		/// Refresh the first action child.
		/// </summary>
		UpdateChild = 0x00000004,
		/// <summary>
		/// Refresh the entire viewer.
		/// </summary>
		RefreshViewer = 0x00000008,
		/// <summary>
		/// Selects the first action child in the viewer.
		/// </summary>
		Select = 0x00000010,
		/// <summary>
		/// Selects the source node in the viewer.
		/// </summary>
		SelectParent = 0x00000020,
		/// <summary>
		/// Unselect and then select the source node in the viewer.
		/// </summary>
		Reselect = 0x00000040,
	}
}
