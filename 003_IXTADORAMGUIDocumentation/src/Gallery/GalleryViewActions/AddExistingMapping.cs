/*
 * Lets the user attach an existing file to a mapping file selected in the gallery tree.
 * UpdateState stores the selection and shows the action only when its first element is a
 * GalleryMappingFile. Run repeats those checks and passes a license check, then asks for a
 * ShortNameType through DialogSelectType and for a file through an OpenFileDialog. Only when both
 * dialogs return OK is an AddExistingMappingTransaction built and run through a
 * ViewerTransactionWrapper, so cancelling either dialog leaves the gallery unchanged.
 */
using System;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Viewers;
using System.Windows.Forms;
using IXTADOR.AM.GUI.Plugin;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions
{
	/// <summary>
	/// Action to add a existing mapping.
	/// </summary>
	public class AddExistingMapping : GalleryViewActionBase
	{
		public AddExistingMapping(GalleryView galleryView) : base(galleryView)
		{
			Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.AddExistingMapping";
			this.Text = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.AddExistingMapping.Name");
			Icon = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Text-horizontalrule}+bottomRight{ireg:SilkOverlays7/Add}");
			Style = Actions.ActionStyles.Push;
		}

		public override void UpdateState(Viewers.IStructuredSelection curentSelection)
		{
			// The selection is kept in the inherited field because Run takes no parameter and
			// reads it from there later.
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
			else 
			{
				// Only the first element decides visibility; any further selected elements are
				// ignored.
				Visible = element is GalleryMappingFile;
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
			if (!(element is GalleryMappingFile))
			{
				return;
			}

			GalleryMappingFile mappingfile = element as GalleryMappingFile;
            // A false result ends the action before any dialog opens.
            if (!DocumentationGuiPlugin.LicenseCheckGalleryHeadFolder(mappingfile, true))
            {
                return;
            }

			// The wrapper below is given this tree viewer, so a missing view or viewer ends the
			// action here.
			Viewers.TreeViewer viewer = (galleryView != null) ? galleryView.Viewer : null;
			
			if (viewer == null)
			{
				return;
			}

			DialogSelectType dialog = new DialogSelectType(ShortNameManager.Instance.ShortNameTypes, mappingfile);
			
			DialogResult result = dialog.ShowDialog(GUIPlugin.Workbench);
			
			if (result == DialogResult.OK) 
			{
				ShortNameType type = dialog.SelectedType;
				if (type == null) 
				{
					return;
				}

				OpenFileDialog opendialog = new OpenFileDialog();

				// Browsing starts in the doclets folder when the gallery has one; otherwise the
				// dialog gets an empty string as its start folder.
				opendialog.InitialDirectory = (GalleryRoot.DocletsFolder != null) ? 
					GalleryRoot.DocletsFolder.Location.ToOSString() :
					string.Empty;
				
				opendialog.Title = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.AddExistingMapping.FileDialog.Title");
				opendialog.Filter = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.AddExistingMapping.FileDialog.Filter");

				DialogResult openresult = opendialog.ShowDialog(GUIPlugin.Workbench);

				// An OK result with an empty FileName is handled like a cancel, and nothing is
				// added.
				if (openresult == DialogResult.OK && opendialog.FileName != string.Empty) 
				{
					IPath path = new Path(opendialog.FileName);

					// The same display text names both the transaction and the wrapper that runs
					// it.
					string displayText = DocumentationGuiPlugin.Message.Format("Action.AddExistingMappingTransName", type);

					AddExistingMappingTransaction transaction = new AddExistingMappingTransaction(displayText,
																								   type.Id,
																								   path,
																								   mappingfile);

					// The wrapper gets two ViewerOptions sets: RefreshParent with Select, and
					// RefreshParent with SelectParent.
					ViewerTransactionWrapper wrapper = new ViewerTransactionWrapper(displayText,
						transaction, viewer, 
						ViewerOptions.RefreshParent | ViewerOptions.Select, 
						ViewerOptions.RefreshParent | ViewerOptions.SelectParent);

					wrapper.Do();
				}
			}
			
		}
		
	}
}
