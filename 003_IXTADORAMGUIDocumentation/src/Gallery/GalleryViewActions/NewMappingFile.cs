/*
 * Adds a new .mapping file to a folder under the gallery's mapping files head folder and opens its
 * name for editing. UpdateState shows the action only when the first selected element is a
 * GalleryFolder whose head folder is GalleryRoot.MappingFilesFolder. Run checks that the element
 * is a folder, passes the license check and needs a tree viewer. It then builds a numbered name
 * against the folder's existing labels and runs an AddMappingFileTransaction through a
 * ViewerTransactionWrapper.
 */
using System;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions
{
	/// <summary>
	/// Action to create a new mapping file.
	/// </summary>
	public class NewMappingFile : GalleryViewActionBase
	{
		public NewMappingFile(GalleryView galleryView) : base(galleryView)
		{
			Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewMappingFile";
			this.Text = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.NewMappingFile.Name");
			Icon = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Layout}+bottomRight{ireg:SilkOverlays7/Add}");
			Style = Actions.ActionStyles.Push;
		}

		public override void UpdateState(Viewers.IStructuredSelection curentSelection)
		{
			selection = curentSelection;
			
			if (selection == null) 
			{
				Visible = false;
				return;
			}
			object element = selection.FirstElement;
			if (element == null) 
			{
				Visible = false;
			}
			else if (element is GalleryFolder) 
			{
				GalleryFolder folder = element as GalleryFolder;
				GalleryHeadFolder headFolder = folder.GetHeadFolder();

				// A folder with no head folder hides the action, and so does a folder under any
				// other head folder.
				Visible = headFolder != null && 
					headFolder == GalleryRoot.MappingFilesFolder;
			}
			else 
			{
				Visible = false;
			}
			
		}
		public override void Run()
		{
			//Assure the action has a valid selection.
			if (selection == null)
			{
				return;
			}
			object element = selection.FirstElement;
			if (element == null)
			{
				return;
			}
			// Run checks only that the element is a folder; the head folder test is made in
			// UpdateState.
			if (!(element is GalleryFolder))
			{
				return;
			}

			GalleryFolder folder = element as GalleryFolder;
            // A false result ends the action before anything is created.
            if (!DocumentationGuiPlugin.LicenseCheckGalleryHeadFolder(folder, true))
            {
                return;
            }

			Viewers.TreeViewer viewer = (galleryView != null) ? galleryView.Viewer : null;
			
			if (viewer == null)
			{
				return;
			}

			string name = DocumentationGuiPlugin.Message.GetString("DefaultName.MappingFile");
			string [] labels =	folder.GalleryFileLabels;
			
			// The numbered name is derived from the localized default name and the folder's
			// current labels, and .mapping is appended after that.
			string newMappingName =	NumberedName.Windows.GetName(name, labels) + ".mapping";
			
			// This transaction receives the folder and a bare file name, not a full path as the
			// file creating actions pass.
			AddMappingFileTransaction AddMappingTransaction = new AddMappingFileTransaction(string.Empty, folder, newMappingName);
			// Unlike the sibling actions, both option sets include RefreshViewer, and the first
			// uses it in place of RefreshParent.
			ViewerTransactionWrapper wrapper = new ViewerTransactionWrapper(string.Empty, AddMappingTransaction, viewer, ViewerOptions.RefreshViewer | ViewerOptions.Select, ViewerOptions.RefreshParent | ViewerOptions.RefreshViewer | ViewerOptions.SelectParent);
			// BeginEdit below reads TargetObject, so it must follow Do, which runs the
			// transaction.
			wrapper.Do();

			// Immediately mak it editable.
			viewer.BeginEdit(AddMappingTransaction.TargetObject);
		}

	}
}
