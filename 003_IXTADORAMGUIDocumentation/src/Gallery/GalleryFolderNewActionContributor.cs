using System.Collections;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Internal;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	/// <summary>
	/// Allows to contribute additional gallery to new menu in navigator.
	/// </summary>
	public class GalleryFolderNewActionContributor : IObjectActionContributor {
		public readonly string menuPath;
		protected IPath relativePath;
		protected string label;
		protected string groupId;

		#region Data Member
		public const string DocumentationFileExtension = ".documentation";
		#endregion

		#region Construction
		
		public GalleryFolderNewActionContributor( string menuPath, IPath relativePath, string label, string groupId ) {
			this.menuPath = menuPath;
			this.relativePath = relativePath;
			this.label = label;
			this.groupId = groupId;
		}
		#endregion

		#region IObjectActionContributor
		/// <summary>
		/// Dynamicly replaces the actions assosiated with actionIdOverrides with respect to the selection.
		/// This is only called when the IObjectActionExtension is applicable to the selection, and before ShowActions.
		/// </summary>
		/// <param name="part">The IWorkbenchPart that the selection applies to.</param>
		/// <param name="menu">The menu to contribute into.</param>
		/// <param name="sel">The selection to contribute actions to.</param>
		/// <param name="actionIdOverrides">An list of strings corresponding to the IActions.Id's that will be overriden. You can add or replace actions here</param>
		/// <returns>true if any overrides were made</returns>
		public bool ContributeObjectActions(IWorkbenchPart part, IMenuManager menu, ISelection sel, ArrayList actionIdOverrides) {
			//N/I
			return false;
		}

		/// <summary>
		/// This method must always be called, and will tell the Workbench which AIs to override. This operation should be inexpensive since it is called up front for a quicker load time, so you it is imperative that this is as quick as possible.
		/// </summary>
		public void ContributeObjectActionIdOverrides(ArrayList actionIdOverrides) {
			//N/I
		}

		/// <summary>
		/// This method is called up front repeatedly for each object in the seleciton to determin if the contribution is relavent.
		/// This operation needs to be as inexpensive as possible. 
		/// </summary>
		/// <param name="obj">The object being asked for applicability</param>
		/// <returns>True if applicable, False if not applicable.</returns>
		public bool IsApplicableTo(object obj) {
			// Applies to documentation sections and to files carrying the ".documentation"
			// extension; every other file is excluded.
			return ( obj is IFile || obj is DocumentationSection ) && ( !( obj is IFile ) || ( (IFile)obj ).FileExtension == DocumentationFileExtension );
		}

		/// <summary>
		/// Dynamicly contributes additional menu items with respect to the selection.
		/// This is only called when the IObjectActionExtension is applicable to the selection, and only immediately before the menu is about to be shown.
		/// Be aware that overhead here is directly proportional to the user's satisfaction with the responsiveness of the IDE.
		/// </summary>
		/// <param name="menu">The menu to contribute into.</param>
		/// <param name="sel">The selection to contribute actions to.</param>
		/// <returns>true if the menu should be shown</returns>
		public bool ContributeObjectMenus(IMenuManager menu, ISelection sel) {
			IStructuredSelection selection = sel as IStructuredSelection;
			if ( selection == null || selection.IsEmpty) {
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
			// The gallery folder for this contributor is found by appending its relative path to
			// the gallery root.
			string galleryPath = GalleryRoot.Instance.Location.Append( relativePath ).ToOSString();
			GalleryFolder folder = GalleryRoot.Instance.FindElementByLocation( galleryPath ) as GalleryFolder;
			if ( folder == null ) {
				return false;
			}
			//Show the sub menus when current menu is about to be shown.
			menu.AboutToShow += new MenuAboutToShowHandler( ( new NewMenuAboutToShowWrapper( folder, label, groupId, selection ) ).NewMenu_AboutToShow );
			return true;
		}
		#endregion
		#region NewMenu_AboutToShow
		private class NewMenuAboutToShowWrapper {
			#region Construction
			public NewMenuAboutToShowWrapper(GalleryFolder folder, string label, string groupId, IStructuredSelection selection) {
				this.folder = folder;
				this.label = label;
				this.groupId = groupId;
				this.selection = selection;
			}
			#endregion
			#region Event handler method
			public void NewMenu_AboutToShow(object sender, IMenuManager menu) {
				string folderName = this.folder.Location.LastSegment;
				// If the folder's own entry is already in the menu, it was filled before and
				// nothing is added again.
				if ( menu.Find( folderName ) != null )
					return;
				foreach ( GalleryFolder childFolder in folder.FolderChildren ) {
					// Submenus are skipped by label so repeated showings do not add duplicates.
					if ( menu.Find( childFolder.Location.LastSegment ) != null )
						continue;
					IMenuManager subMenu = new GalleryMenuManager( childFolder, childFolder.Label, selection );
					subMenu.Add( new ActionItem( GalleryFileAction.Empty ) );
					menu.AppendToGroup( groupId, subMenu );
				}

				foreach(GalleryFile childFile in this.folder.FileChildren) {
					ActionItem childFileActionItem = new ActionItem( new GalleryFileAction( childFile, this.selection ) );
					//Adding childFileActionItem only if it has not been added.
					if(menu.Find(childFileActionItem.Identifier) != null)
						continue;
					menu.AppendToGroup( groupId, new ActionItem( new GalleryFileAction( childFile, this.selection ) ) );
				}
			}

			private readonly IStructuredSelection selection;
			private readonly GalleryFolder folder;
			private readonly string label;
			private readonly string groupId;
			#endregion
		}
		#endregion
	}
}
