/*
 * Creates a new .rtf doclet in a folder under the gallery's doclets head folder and opens its name
 * for editing. UpdateState shows the action only when the first selected element is a
 * GalleryFolder whose head folder is GalleryRoot.DocletsFolder. Run checks that the element is a
 * folder, passes the license check and needs a tree viewer. It then builds a numbered default name
 * against the folder's existing labels, creates the file from GalleryRoot.DefaultDocletFile
 * through a NewFileTransactionBase run by a ViewerTransactionWrapper, and starts in-place editing
 * on the result.
 */
using System;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions
{
	/// <summary>
	///  Action to create a new Doclet.
	/// </summary>
	public class NewDoclet : GalleryViewActionBase
	{
		public NewDoclet(GalleryView galleryView) : base(galleryView) 
		{
			Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewDoclet";
			this.Text = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.NewDoclet.Name");
			Icon = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Page-white-text}+bottomRight{ireg:SilkOverlays7/Add}");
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
					      headFolder == GalleryRoot.DocletsFolder;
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


			// The name is derived from the localized default name and the folder's current labels,
			// and .rtf is appended after that.
			string newDocletName =  NumberedName.Windows.GetName(DocumentationGuiPlugin.Message.GetString("DefaultName.Doclet"), folder.GalleryFileLabels) + ".rtf";
			
			NewFileTransactionBase NewDocumentTransaction = new NewFileTransactionBase(string.Empty, folder.Location.Append(newDocletName), folder, GalleryRoot.DefaultDocletFile);
			ViewerTransactionWrapper wrapper = new ViewerTransactionWrapper(string.Empty, NewDocumentTransaction, viewer, ViewerOptions.RefreshParent | ViewerOptions.Select, ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
			// BeginEdit below reads TargetObject, so it must follow Do, which runs the
			// transaction.
			wrapper.Do();

			// Immediately mak it editable.
			viewer.BeginEdit(NewDocumentTransaction.TargetObject);
		}

	}
}
