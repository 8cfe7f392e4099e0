using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// This menu manager extend MenuManager class. The purpose of this class is to update menu item states.
	/// </summary>
	public class NewDocumentationFileFromGalleryMenuManager : MenuManager {
		#region Data members
		protected GalleryFolder parentFolder = null;
		protected IStructuredSelection selection = null;
		#endregion
		#region Construction
		public NewDocumentationFileFromGalleryMenuManager(GalleryFolder parentFolder, string label, IStructuredSelection selection) : base(parentFolder.Location.LastSegment, label) 
		{
			this.parentFolder = parentFolder;
			this.selection = selection;
		}
		#endregion
		#region Event handler methods
		/// <summary>
		/// Notifies this contribution item that its menu is about to show.
		/// Subclasses wishing to take a more active role in populating the
		/// menu should override this method.
		/// </summary>
		/// <param name="menu">The menu about to be shown.</param>
		protected override void OnAboutToShow(IMenuManager menu) {
			base.OnAboutToShow( menu ); 
			this.Clear();

			foreach(GalleryFolder element in this.parentFolder.FolderChildren) {
				IMenuManager submenu = new NewDocumentationFileFromGalleryMenuManager(element, element.Label, this.selection);
				// The placeholder keeps the submenu expandable until its own OnAboutToShow fills
				// it.
				submenu.Add(new ActionItem(NewDocumentationFileFromGalleryAction.Empty));
				menu.Add(submenu);
			}

			foreach(GalleryFile element in this.parentFolder.FileChildren) {
				menu.Add(new ActionItem(new NewDocumentationFileFromGalleryAction(element, this.selection)));
			}
		}
		#endregion
	}
}
