/*
 * Creates a new export template in a folder under the gallery's export templates head folder and
 * opens its name for editing. UpdateState shows the action only when the first selected element is
 * a GalleryFolder whose head folder is GalleryRoot.ExportTemplatesFolder. Run checks that the
 * element is a folder, passes the license check and needs a tree viewer. It then builds a numbered
 * default name, creates the file from GalleryRoot.DefaultTemplateFile through a
 * NewWordFileTransactionBase run by a ViewerTransactionWrapper, and starts in-place editing on the
 * result.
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
	/// Action to create a new Export Template.
	/// </summary>
	public class NewExportTemplate : GalleryViewActionBase
	{
		public NewExportTemplate(GalleryView galleryView) : base(galleryView)
		{
			Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewExportTemplate";
			this.Text = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.NewExportTemplate.Name");
			Icon = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Page}+bottomRight{ireg:SilkOverlays7/Add}");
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
					headFolder == GalleryRoot.ExportTemplatesFolder;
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

			// Unlike the doclet and section actions, no file extension is appended to the numbered
			// name here.
			string newExportTemplateName = NumberedName.Windows.GetName(DocumentationGuiPlugin.Message.GetString("DefaultName.ExportTemplate"), folder.GalleryFileLabels);
			
			// The Word file transaction takes GalleryRoot.DefaultTemplateFile as its source file.
			NewWordFileTransactionBase NewDocumentTransaction = new NewWordFileTransactionBase(string.Empty, folder.Location.Append(newExportTemplateName), folder, GalleryRoot.DefaultTemplateFile);
			ViewerTransactionWrapper wrapper = new ViewerTransactionWrapper(string.Empty, NewDocumentTransaction, viewer, ViewerOptions.RefreshParent | ViewerOptions.Select, ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
			// BeginEdit below reads TargetObject, so it must follow Do, which runs the
			// transaction.
			wrapper.Do();

			// Immediately mak it editable.
			viewer.BeginEdit(NewDocumentTransaction.TargetObject);
		}

	}
}
