/*
 * Lets the user create a new mapping file for a chosen ShortNameType and add it to the selected
 * mapping file in the gallery. UpdateState shows the action only when the first selected element
 * is a GalleryMappingFile. Run repeats that check, passes a license check and needs a tree viewer.
 * It then asks for a type through DialogSelectType and for a target path through a SaveFileDialog.
 * Only when both dialogs return OK is an AddNewMappingTransaction built and run through a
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
	/// Action to create a new Mapping.
	/// </summary>
	public class NewMapping : GalleryViewActionBase
	{
		public NewMapping(GalleryView galleryView) : base(galleryView)
		{
			Identifier = "IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions.NewMapping";
			this.Text = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.NewMapping.Name");
			Icon = ImageDescriptor.FromXmlAttribute(null, "overlay:{ireg:WorkbenchIcons/Text-horizontalrule}+bottomRight{ireg:SilkOverlays8/Star}");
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

				SaveFileDialog savedialog = new SaveFileDialog();

				// Browsing starts in the doclets folder when the gallery has one; otherwise the
				// dialog gets an empty string as its start folder.
				savedialog.InitialDirectory = (GalleryRoot.DocletsFolder != null) ? 
					GalleryRoot.DocletsFolder.Location.ToOSString() : string.Empty;
				
				savedialog.Title = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.NewMapping.FileDialog.Title");
				savedialog.Filter = DocumentationGuiPlugin.Message.GetString("GalleryViewActions.NewMapping.FileDialog.Filter");
				// The suggested file name is formatted from the chosen type's Label.
				savedialog.FileName = DocumentationGuiPlugin.Message.Format("GalleryViewActions.NewMapping.FileDialog.FileName", type.Label);

				DialogResult saveresult = savedialog.ShowDialog(GUIPlugin.Workbench);

				// An OK result with an empty FileName is handled like a cancel, and nothing is
				// created.
				if (saveresult == DialogResult.OK && savedialog.FileName != string.Empty) 
				{
					IPath path = new Path(savedialog.FileName);

					// The same display text names both the transaction and the wrapper that runs
					// it.
					string displayText = DocumentationGuiPlugin.Message.Format("Action.AddNewMapping.TransName", type);

					// The last argument is the OS path of the default doclet file, or null when
					// the gallery has no default doclet or it has no location.
					AddNewMappingTransaction transaction = new AddNewMappingTransaction(displayText,
																						type.Id,
																						path,
																						mappingfile,
																						(GalleryRoot.DefaultDocletFile != null && GalleryRoot.DefaultDocletFile.Location != null) ? GalleryRoot.DefaultDocletFile.Location.ToOSString() : null);					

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
