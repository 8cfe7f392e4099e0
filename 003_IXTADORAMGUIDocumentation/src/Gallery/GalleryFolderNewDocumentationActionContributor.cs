using System.Collections;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// Contributes the content templates of the gallery to the new menu of projects and folders in
	/// the navigator; choosing a template creates a new documentation file from it.
	/// </summary>
	public class GalleryFolderNewDocumentationActionContributor : IObjectActionContributor {
		public readonly string menuPath;
		protected IPath relativePath;
		protected string label;
		protected string groupId;

		#region Construction

		public GalleryFolderNewDocumentationActionContributor( string menuPath, IPath relativePath, string label, string groupId ) {
			this.menuPath = menuPath;
			this.relativePath = relativePath;
			this.label = label;
			this.groupId = groupId;
		}
		#endregion

		#region IObjectActionContributor
		/// <summary>
		/// Dynamicly replaces the actions assosiated with actionIdOverrides with respect to the selection.
		/// </summary>
		/// <returns>true if any overrides were made</returns>
		public bool ContributeObjectActions(IWorkbenchPart part, IMenuManager menu, ISelection sel, ArrayList actionIdOverrides) {
			//N/I
			return false;
		}

		/// <summary>
		/// Tells the Workbench which actions to override; none here.
		/// </summary>
		public void ContributeObjectActionIdOverrides(ArrayList actionIdOverrides) {
			//N/I
		}

		/// <summary>
		/// New documentation files are created in projects and folders only.
		/// </summary>
		/// <param name="obj">The object being asked for applicability</param>
		/// <returns>True if applicable, False if not applicable.</returns>
		public bool IsApplicableTo(object obj) {
			return obj is IProject || obj is IFolder;
		}

		/// <summary>
		/// Fills the menu at menuPath with the sub-folders and templates of the gallery folder when
		/// the menu is about to be shown.
		/// </summary>
		/// <param name="menu">The menu to contribute into.</param>
		/// <param name="sel">The selection to contribute actions to.</param>
		/// <returns>true if the menu should be shown</returns>
		public bool ContributeObjectMenus(IMenuManager menu, ISelection sel) {
			IStructuredSelection selection = sel as IStructuredSelection;
			if ( selection == null || selection.IsEmpty ) {
				return false;
			}

			// With no gallery on disk there is nothing to list, so the menu is not contributed.
			if ( !GalleryRoot.Instance.ExistsOnDisk )
				return false;

			// locate menu
			menu = menu.FindMenuUsingPath( this.menuPath );
			if ( menu == null ) {
				return false;
			}
			string galleryPath = GalleryRoot.Instance.Location.Append( relativePath ).ToOSString();
			GalleryFolder folder = GalleryRoot.Instance.FindElementByLocation( galleryPath ) as GalleryFolder;
			if ( folder == null ) {
				return false;
			}
			menu.AboutToShow += new MenuAboutToShowHandler( ( new NewMenuAboutToShowWrapper( folder, groupId, selection ) ).NewMenu_AboutToShow );
			return true;
		}
		#endregion
		#region NewMenu_AboutToShow
		private class NewMenuAboutToShowWrapper {
			#region Construction
			public NewMenuAboutToShowWrapper(GalleryFolder folder, string groupId, IStructuredSelection selection) {
				this.folder = folder;
				this.groupId = groupId;
				this.selection = selection;
			}
			#endregion
			#region Event handler method
			public void NewMenu_AboutToShow(object sender, IMenuManager menu) {
				// Sub-menus and items are found by the ids they are registered under (the last
				// segment of the location), so showing the menu again adds nothing twice.
				foreach ( GalleryFolder childFolder in folder.FolderChildren ) {
					if ( menu.Find( childFolder.Location.LastSegment ) != null )
						continue;
					IMenuManager subMenu = new NewDocumentationFileFromGalleryMenuManager( childFolder, childFolder.Label, selection );
					subMenu.Add( new ActionItem( NewDocumentationFileFromGalleryAction.Empty ) );
					menu.AppendToGroup( groupId, subMenu );
				}

				foreach ( GalleryFile childFile in this.folder.FileChildren ) {
					ActionItem childFileActionItem = new ActionItem( new NewDocumentationFileFromGalleryAction( childFile, this.selection ) );
					if ( menu.Find( childFileActionItem.Identifier ) != null )
						continue;
					menu.AppendToGroup( groupId, childFileActionItem );
				}
			}

			private readonly IStructuredSelection selection;
			private readonly GalleryFolder folder;
			private readonly string groupId;
			#endregion
		}
		#endregion
	}
}
