/*
 * Gallery view actions share a base class that finds the GalleryView's tree viewer and expands,
 * selects, refreshes or starts editing an element. Each subclass's Run reads the first element of
 * the current selection and branches on its runtime type. Most changes are built as gallery
 * transactions, wrapped in a ViewerTransactionWrapper along with the viewer and two ViewerOptions
 * sets, and run with Do. Creating actions then call BeginEdit on the transaction's TargetObject so
 * the new item opens straight into label editing. Import and Export use file dialogs and importer
 * or exporter objects instead of transactions.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using Transactions = IXTADOR.AM.Core.Documentation.Gallery.Transactions;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryActions {
	/// <summary>
	/// The three public flags below change what SelectInGalleryView does after it selects; all
	/// default to false, so a plain call only expands and selects.
	/// </summary>
	public abstract class GalleryViewActionDelegate : ViewActionDelegate {
		/// <summary>
		/// Select the given element in the Viewer of GalleryView
		/// </summary>
		/// <param name="element">
		/// GalleryFolder or GalleryFile or GalleryMapping </param>
		public virtual void SelectInGalleryView(object element) {
			// If View is not a GalleryView or has no viewer yet, the method does nothing.
			GalleryView gview = View as GalleryView;
			// view is created.
			TreeViewer viewer = (gview != null ? gview.Viewer : null);
			if (viewer != null) {
				// This branch comes first, so a GalleryMappingFile is handled here even though
				// Export treats it as a GalleryFile; folders and mapping files are expanded
				// themselves, while files and mappings expand their parent instead.
				if (element is GalleryFolder || element is GalleryMappingFile) {
					viewer.SetExpandedElement(element, true);
					viewer.Selection = new StructuredSelection(element);
					// updateChild redraws only the selected element; beginEdit then starts
					// in-place label editing on it.
					if (updateChild) {
						viewer.Update(element);
					}
					if (beginEdit) {
						viewer.BeginEdit(element);
					}
				} else if (element is GalleryFile) {
					// File
					GalleryFile galFile = element as GalleryFile;
					// The parent is the node that gets expanded, so a file inside a subfolder
					// becomes visible by opening that subfolder.
					object parent = galFile.Parent;
					viewer.SetExpandedElement(parent, true);
					// Refreshing the parent before setting the selection lets the viewer pick up
					// children added since its last refresh.
					if (refreshParent) {
						viewer.Refresh(parent);
					}
					viewer.Selection = new StructuredSelection(galFile);
					if (updateChild) {
						viewer.Update(galFile);
					}
					if (beginEdit) {
						viewer.BeginEdit(galFile);
					}
				} else if (element is GalleryMapping) {
					// Mapping
					GalleryMapping mapping = element as GalleryMapping;
					// A mapping sits under its mapping file, not under a folder, so the mapping
					// file is the node that gets expanded.
					object parent = mapping.ParentMappingFile;
					viewer.SetExpandedElement(parent, true);
					if (refreshParent) {
						viewer.Refresh(parent);
					}
					viewer.Selection = new StructuredSelection(mapping);
					if (updateChild) {
						viewer.Update(mapping);
					}
					if (beginEdit) {
						viewer.BeginEdit(mapping);
					}
				}
			}
		}

		/// <summary>
		/// refresh the whole Viewer
		/// </summary>
		public virtual void RefreshViewer() {
			// Same view lookup as above; nothing happens when the view or its viewer is missing.
			GalleryView gview = View as GalleryView;
			// view is created.
			TreeViewer viewer = (gview != null ? gview.Viewer : null);
			if (viewer != null) {
				viewer.Refresh();
			}
		}
		/// <summary>
		/// to begin editing the element
		/// </summary>
		public bool beginEdit = false;
		/// <summary>
		/// to refresh the parent of the element
		/// </summary>
		public bool refreshParent = false;
		/// <summary>
		/// to refresh the element itself
		/// </summary>
		public bool updateChild = false;

	}

	#region Implementation
	/// <summary>
	/// The model is reloaded first, then the view clears its error state, and only then is the tree
	/// refreshed, so the viewer redraws from the reloaded data.
	/// </summary>
	public class Refresh : GalleryViewActionDelegate {

		public override void Run(IAction action) {
			// refresh tree
			GalleryRoot.Instance.Reload();

			GalleryView gview = View as GalleryView;
			if (gview != null) {
				gview.ReloadFromError();
			}

			RefreshViewer();
		}
	}

	/// <summary>
	/// Starts label editing on the first selected element; it stops silently when there is no
	/// structured selection, no element or no viewer.
	/// </summary>
	public class RenameItem : GalleryViewActionDelegate {
		public override void Run(IAction action) {
			IStructuredSelection sel = Selection as IStructuredSelection;
			if (sel == null) {
				return;
			}
			object element = sel.FirstElement;
			if (element == null) {
				return;
			}
			GalleryView gview = View as GalleryView;
			TreeViewer viewer = (gview != null ? gview.Viewer : null);
			if (viewer == null) {
				return;
			}
			viewer.BeginEdit(element);
		}
	}

	/// <summary>
	/// What gets created depends on the top-level gallery folder above the selected folder, or is a
	/// new mapping when a mapping file is selected.
	/// </summary>
	public class New : GalleryViewActionDelegate {

		/// <summary>
		/// Set at the start of each Run and used by the private New helpers, so those helpers only
		/// work when called from Run.
		/// </summary>
		TreeViewer viewer = null;
		public override void Run(IAction action) {
			GalleryView gview = View as GalleryView;
			viewer = (gview != null ? gview.Viewer : null);
			IStructuredSelection sel = Selection as IStructuredSelection;
			if (sel == null) {
				return;
			}
			object element = sel.FirstElement;
			if (element == null) {
				return;
			}
			if (element is GalleryFolder) {
				GalleryFolder folder = (GalleryFolder)element;

				// The result is compared with GalleryRoot's category folders, so a subfolder
				// nested anywhere under DocletsFolder still produces a doclet; null ends the
				// action.
				GalleryFolder headFolder = GalleryHelpers.GetHeadFolder(folder);
				if (headFolder == null) {
					return;
				}
				// Doclet
				if (headFolder == GalleryRoot.DocletsFolder) {
					NewDoclet(folder);
				} else if (headFolder == GalleryRoot.SectionTemplatesFolder) {
					// sectionTemplate
					NewSectionTemplate(folder);
				} else if (headFolder == GalleryRoot.ExportTemplatesFolder) {
					NewExportTemplate(folder);
				} else if (headFolder == GalleryRoot.DefaultsFolder) {
					NewDefault();
				} else if (headFolder == GalleryRoot.MappingFilesFolder) {
					NewMappingsFile(folder);
				}
			} else if (element is GalleryMappingFile) {
				// A mapping is added to the selected mapping file itself, not to a folder.
				GalleryMappingFile parentmappingfile = element as GalleryMappingFile;
				NewMapping(parentmappingfile);
			}
		}

		private void NewMapping(GalleryMappingFile mappingFile) {
			// The user picks a ShortNameType first and an RTF path second; cancelling either
			// dialog or ending with no type leaves without creating a transaction.
			DialogSelectType dialog = new DialogSelectType(ShortNameManager.Instance.ShortNameTypes, mappingFile);
			DialogResult res = dialog.ShowDialog();
			if (res == DialogResult.OK) {
				ShortNameType type = dialog.SelectedType;
				if (type == null) {
					return;
				}
				SaveFileDialog fsave = new SaveFileDialog();
				// The save dialog starts in the doclets folder when it exists; otherwise
				// InitialDirectory stays empty.
				fsave.InitialDirectory = (GalleryRoot.DocletsFolder != null) ?
					GalleryRoot.DocletsFolder.Location.ToOSString() : string.Empty;
				fsave.Filter = "RichTextFormat(*rtf)|*rtf";
				fsave.DefaultExt = "rtf";
				if (fsave.ShowDialog() == DialogResult.OK) {
					if (fsave.FileName != string.Empty) {
						// The command name is formatted with the chosen type, so the transaction
						// shows which type the mapping is for.
						IPath rtfPath = new IXTADOR.AM.Core.Runtime.Path(fsave.FileName);
						// start Transaction
						string cmdname = DocumentationGuiPlugin.Message.Format(
							"Action.AddNewMapping.TransName", type);
						Transactions.AddNewMappingTransaction trans;
						// Without a default doclet file the shorter constructor is used; with one,
						// its OS path is passed as the extra argument.
						if (GalleryRoot.DefaultDocletFile == null) {
							trans = new Transactions.AddNewMappingTransaction(cmdname,
								type.Id, rtfPath, mappingFile);
						} else {
							trans = new Transactions.AddNewMappingTransaction(cmdname,
								type.Id, rtfPath, mappingFile, GalleryRoot.DefaultDocletFile.Location.ToOSString());
						}
						// The wrapper receives the viewer and both option sets, and Do then runs
						// the transaction through it.
						ViewerTransactionWrapper wrapper =
							new ViewerTransactionWrapper(cmdname, trans, viewer,
							ViewerOptions.RefreshParent | ViewerOptions.Select,
							ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
						wrapper.Do();
					}
				}
			}
		}

		private void NewMappingsFile(GalleryFolder parentFolder) {
			string mappingFileNameTemplate = DocumentationGuiPlugin.Message.GetString("DefaultName.MappingFile");
			string[] existNames = parentFolder.GalleryFileLabels;
			// The .mapping extension is appended after numbering, so GetName only sees the bare
			// template against the folder's existing labels.
			string newMappingsFilename = NumberedName.Windows.GetName(mappingFileNameTemplate, existNames) + ".mapping";
			Transactions.AddMappingFileTransaction trans = new Transactions.AddMappingFileTransaction(string.Empty,
				parentFolder, newMappingsFilename);
			// Unlike the other New helpers, both option sets here also include RefreshViewer, so
			// the whole tree is refreshed and not just the parent.
			ViewerTransactionWrapper wrapper =
						new ViewerTransactionWrapper(string.Empty, trans, viewer,
						ViewerOptions.RefreshViewer | ViewerOptions.Select,
						ViewerOptions.RefreshParent | ViewerOptions.RefreshViewer | ViewerOptions.SelectParent);
			wrapper.Do();
			// Called after Do, so the item taken from the transaction's TargetObject exists in the
			// tree when label editing starts.
			viewer.BeginEdit(trans.TargetObject);
		}

		private void NewDoclet(GalleryFolder parentFolder) {
			string newDocletName = NumberedName.Windows.GetName(
				DocumentationGuiPlugin.Message.GetString("DefaultName.Doclet"),
				parentFolder.GalleryFileLabels) + ".rtf";
			// The new file's path is the parent folder's location plus the numbered name, and
			// GalleryRoot.DefaultDocletFile is passed to the transaction.
			Transactions.NewFileTransactionBase trans = new Transactions.NewFileTransactionBase(string.Empty,
				parentFolder.Location.Append(newDocletName), parentFolder,
				GalleryRoot.DefaultDocletFile);
			ViewerTransactionWrapper wrapper =
						new ViewerTransactionWrapper(string.Empty, trans, viewer,
						ViewerOptions.RefreshParent | ViewerOptions.Select,
						ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
			wrapper.Do();
			viewer.BeginEdit(trans.TargetObject);
		}

		private void NewSectionTemplate(GalleryFolder parentFolder) {
			string newSectionName = NumberedName.Windows.GetName(
				DocumentationGuiPlugin.Message.GetString("DefaultName.SectionTemplate"), parentFolder.GalleryFileLabels) + ".rtf";
			// Same steps as NewDoclet but with the section template name and
			// GalleryRoot.DefaultSectionFile.
			Transactions.NewFileTransactionBase trans = new Transactions.NewFileTransactionBase(string.Empty,
				parentFolder.Location.Append(newSectionName), parentFolder, GalleryRoot.DefaultSectionFile);
			ViewerTransactionWrapper wrapper =
						new ViewerTransactionWrapper(string.Empty, trans, viewer,
						ViewerOptions.RefreshParent | ViewerOptions.Select,
						ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
			wrapper.Do();
			viewer.BeginEdit(trans.TargetObject);
		}

		private void NewExportTemplate(GalleryFolder parentFolder) {
			// No extension is appended here, unlike doclets and section templates, and a
			// NewWordFileTransactionBase is given GalleryRoot.DefaultTemplateFile.
			string newExprotTemplateName = NumberedName.Windows.GetName(
				DocumentationGuiPlugin.Message.GetString("DefaultName.ExportTemplate"), parentFolder.GalleryFileLabels);
			Transactions.NewWordFileTransactionBase trans = new Transactions.NewWordFileTransactionBase(string.Empty,
				parentFolder.Location.Append(newExprotTemplateName), parentFolder, GalleryRoot.DefaultTemplateFile);
			ViewerTransactionWrapper wrapper =
						new ViewerTransactionWrapper(string.Empty, trans, viewer,
						ViewerOptions.RefreshParent | ViewerOptions.Select,
						ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
			wrapper.Do();
			viewer.BeginEdit(trans.TargetObject);
		}

		private void NewDefault() {
		}
	}

	public class NewFolder : GalleryViewActionDelegate {
		public override void Run(IAction action) {
			IStructuredSelection sel = Selection as IStructuredSelection;
			if (sel == null) {
				return;
			}
			// must be GalleryFolder
			GalleryFolder selFolder = sel.FirstElement as GalleryFolder;
			// Only folders can receive subfolders, and the defaults folder is refused outright.
			if (selFolder == null
				|| selFolder == GalleryRoot.DefaultsFolder) {
				return;
			}
			// A failed license check for the selected folder stops the action before any
			// transaction is built.
			if (!DocumentationGuiPlugin.LicenseCheckGalleryHeadFolder(selFolder, true)) {
				return;
			}

			// Numbered against the folder's subfolder labels, whereas the New helpers number
			// against its file labels.
			string newfolder = IXTADOR.AM.Core.Runtime.NumberedName.Windows.GetName(
				DocumentationGuiPlugin.Message.GetString("DefaultName.Folder"), selFolder.GalleryFolderLabels);
			// transaction
			Transactions.NewFolderTransaction trans = new Transactions.NewFolderTransaction(
				string.Empty, selFolder, newfolder);

			GalleryView gview = View as GalleryView;
			TreeViewer viewer = (gview != null ? gview.Viewer : null);
			// Both option sets are RefreshParent with SelectParent, unlike the file-creating
			// actions whose first set selects the new item.
			ViewerTransactionWrapper wrapper =
				new ViewerTransactionWrapper(string.Empty, trans, viewer,
				ViewerOptions.RefreshParent | ViewerOptions.SelectParent,
				ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
			wrapper.Do();
			// The transaction still runs through the wrapper when the viewer is null; only the
			// label editing is skipped.
			if (viewer != null) {
				viewer.BeginEdit(trans.TargetObject);
			}
		}
	}

	public class RemoveItem : GalleryViewActionDelegate {
		TreeViewer viewer = null;
		public override void Run(IAction action) {
			GalleryView gview = View as GalleryView;
			viewer = (gview != null ? gview.Viewer : null);
			IStructuredSelection sel = Selection as IStructuredSelection;
			if (sel == null) {
				return;
			}
			// Only the first selected element is removed; an element of any other type does
			// nothing.
			if (sel.FirstElement is GalleryMapping) {
				GalleryMapping mapping = sel.FirstElement as GalleryMapping;
				if (mapping == null) {
					return;
				}
				RemoveMapping(mapping);
			} else if (sel.FirstElement is GalleryFile) {
				GalleryFile file = sel.FirstElement as GalleryFile;
				if (file == null) {
					return;
				}
				RemoveFile(file);
			} else if (sel.FirstElement is GalleryFolder) {
				GalleryFolder folder = sel.FirstElement as GalleryFolder;
				if (folder == null) {
					return;
				}
				RemoveFolder(folder);
			}
		}

		private void RemoveMapping(GalleryMapping mapping) {
			// The command name includes the mapping's type, and the transaction gets both the
			// mapping and its parent mapping file.
			string cmdname = DocumentationGuiPlugin.Message.Format("Action.RemoveMapping.TransName", mapping.Type);
			Transactions.RemoveMappingTransaction trans = new Transactions.RemoveMappingTransaction(cmdname,
				mapping, mapping.ParentMappingFile);
			// Removals use the option sets in the opposite order to creation: first RefreshParent
			// with SelectParent, then RefreshParent with Select.
			ViewerTransactionWrapper wrapper =
				new ViewerTransactionWrapper(cmdname, trans, viewer,
				ViewerOptions.RefreshParent | ViewerOptions.SelectParent,
				ViewerOptions.RefreshParent | ViewerOptions.Select);
			wrapper.Do();
		}

		private void RemoveFile(GalleryFile file) {
			Transactions.RemoveFileTransactionBase trans = new Transactions.RemoveFileTransactionBase(string.Empty,
				file);
			ViewerTransactionWrapper wrapper =
				new ViewerTransactionWrapper(string.Empty, trans, viewer,
				ViewerOptions.RefreshParent | ViewerOptions.SelectParent,
				ViewerOptions.RefreshParent | ViewerOptions.Select);
			wrapper.Do();
		}

		private void RemoveFolder(GalleryFolder folder) {
			Transactions.RemoveFolderTransactionBase trans = new Transactions.RemoveFolderTransactionBase(string.Empty,
				folder);
			ViewerTransactionWrapper wrapper =
				new ViewerTransactionWrapper(string.Empty, trans, viewer,
				ViewerOptions.RefreshParent | ViewerOptions.SelectParent,
				ViewerOptions.RefreshParent | ViewerOptions.Select);
			wrapper.Do();
		}
	}

	/// <summary>
	/// Like NewMapping, but links an existing RTF file picked with an open dialog, and only when a
	/// mapping file is selected.
	/// </summary>
	public class AddExistingMapping : GalleryViewActionDelegate {
		public override void Run(IAction action) {
			IStructuredSelection sel = Selection as IStructuredSelection;
			if (sel == null) {
				return;
			}
			GalleryMappingFile targetmappingFile = sel.FirstElement as GalleryMappingFile;
			if (targetmappingFile == null) {
				return;
			}
			DialogSelectType dialog = new DialogSelectType(ShortNameManager.Instance.ShortNameTypes, targetmappingFile);
			DialogResult res = dialog.ShowDialog();
			if (res == DialogResult.OK) {
				ShortNameType type = dialog.SelectedType;
				if (type == null) {
					return;
				}
				// Unlike NewMapping there is no DefaultExt, and no default doclet path is passed
				// to the transaction.
				OpenFileDialog fopen = new OpenFileDialog();
				fopen.InitialDirectory = ((GalleryRoot.DocletsFolder != null) ?
					GalleryRoot.DocletsFolder.Location.ToOSString() : string.Empty);
				fopen.Filter = "RichTextFormat(*rtf)|*rtf";
				if (fopen.ShowDialog() == DialogResult.OK) {
					if (fopen.FileName != string.Empty) {
						IPath rtfPath = new IXTADOR.AM.Core.Runtime.Path(fopen.FileName);
						// start Transaction
						string cmdname = DocumentationGuiPlugin.Message.Format("Action.AddExistingMappingTransName",
							type);
						Transactions.AddExistingMappingTransaction trans = new Transactions.AddExistingMappingTransaction(cmdname,
							type.Id, rtfPath, targetmappingFile);
						// The viewer is looked up only after both dialogs succeed and may be null
						// when handed to the wrapper.
						GalleryView gview = View as GalleryView;
						TreeViewer viewer = (gview != null ? gview.Viewer : null);
						ViewerTransactionWrapper wrapper =
							new ViewerTransactionWrapper(cmdname, trans, viewer,
							ViewerOptions.RefreshParent | ViewerOptions.Select,
							ViewerOptions.RefreshParent | ViewerOptions.SelectParent);
						wrapper.Do();

					}
				}
			}

		}
	}

	public class Import : GalleryViewActionDelegate {
		public override void Run(IAction action) {
			IStructuredSelection sel = Selection as IStructuredSelection;
			if (sel == null) {
				return;
			}
			GalleryFolder folder = sel.FirstElement as GalleryFolder;
			if (folder == null) {
				return;
			}
			string title = string.Empty;
			string filter = string.Empty;
			// The file filter is chosen from the selected folder's top-level gallery folder; any
			// other head folder leaves the filter empty.
			GalleryFolder headFolder = GalleryHelpers.GetHeadFolder(folder);
			if (headFolder == null) {
				return;
			}

			// Doclets and section templates share the RTF filter.
			if (headFolder == GalleryRoot.DocletsFolder || headFolder == GalleryRoot.SectionTemplatesFolder) {
				filter = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.RTFFile.Filter");
			} else if (headFolder == GalleryRoot.ExportTemplatesFolder) {
				filter = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.WordTemplateFile.Filter");
			} else if (headFolder == GalleryRoot.MappingFilesFolder) {
				filter = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.MappingFile.Filter");
			} else if (headFolder == GalleryRoot.ContentTemplatesFolder) {
				filter = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.ContentTemplate.Filter");
			}
			title = DocumentationGuiPlugin.Message.GetString("Action.ImportFiles.Title.Common");

			OpenFileDialog fopen = new OpenFileDialog();
			fopen.Title = title;
			fopen.Filter = filter;
			fopen.RestoreDirectory = true;
			// Mapping-file imports take exactly one file; every other category may pick several.
			fopen.Multiselect = (headFolder != GalleryRoot.MappingFilesFolder);

			if (fopen.ShowDialog() != DialogResult.OK) {
				return;
			}
			string[] selectedFiles = fopen.FileNames;
			if (headFolder == GalleryRoot.MappingFilesFolder) {
				// Multiselect was off for this category, so the first name is the only file
				// chosen.
				ImportMappingFileToGallery(folder, selectedFiles[0]);
			} else {
				// Other categories hand every selected file and the folder's OS path to
				// FilesGUIImporter, which imports into that folder.
				new FilesGUIImporter(selectedFiles, folder.Location.ToOSString()).Import(folder);
			}
			// After either kind of import, the whole tree is refreshed and the target folder is
			// expanded and selected again.
			RefreshViewer();
			SelectInGalleryView(folder);
		}

		private void ImportMappingFileToGallery(GalleryFolder parentFolder, string sourceFile) {
			// The RTF target is the doclets folder's OS path, or null when there is no doclets
			// folder.
			string rtffolder = ((GalleryRoot.DocletsFolder != null) ?
					GalleryRoot.DocletsFolder.Location.ToOSString() : null);
			new GuiMappingFileImporter(sourceFile, parentFolder, rtffolder).Import();
			RefreshViewer();
		}
	}

	public class Export : GalleryViewActionDelegate {

		public override void Run(IAction action) {
			// The cast is to the concrete StructuredSelection, so any other IStructuredSelection
			// implementation ends the action.
			StructuredSelection sel = Selection as StructuredSelection;
			if (sel == null) {
				return;
			}
			if (sel.FirstElement is GalleryFolder) {
				ExportFolder(sel.FirstElement as GalleryFolder);
			} else if (sel.FirstElement is GalleryFile) {
				// Mapping files are tested inside the GalleryFile branch and get their own
				// exporter; all other files go to ExportFile.
				if (sel.FirstElement is GalleryMappingFile) {
					ExportMappingFile(sel.FirstElement as GalleryMappingFile);
				} else {
					ExportFile(sel.FirstElement as GalleryFile);
				}
			}
		}

		private bool ExportFolder(GalleryFolder folder) {
			if (folder == null) {
				return false;
			}
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// Here only Cancel aborts, whereas ExportMappingFile aborts on any result other than
			// OK.
			if (dialog.ShowDialog() == DialogResult.Cancel) {
				return false;
			}
			// Exports from the folder's OS path to the chosen path, with the remaining arguments
			// passed as null, false and null.
			new FolderGUIExporter(
				folder.Location.ToOSString(), dialog.SelectedPath, null, false, null).Export();
			return true;
		}

		private bool ExportMappingFile(GalleryMappingFile mappingFile) {
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			if (dialog.ShowDialog() != DialogResult.OK) {
				return false;
			}
			// The chosen path is the mapping file's target and, joined with
			// GalleryRoot.DocletsFolderRelativePath, the RTF target; the exporter's result is
			// returned.
			string selectedPath = dialog.SelectedPath;
			// The RTF files go to an "Export Doclets" subfolder of the chosen target folder.
			return new GuiMappingFileExporter(mappingFile, selectedPath,
				new IXTADOR.AM.Core.Runtime.Path(selectedPath).Append(GalleryRoot.DocletsFolderRelativePath).ToOSString(), null).Export();
		}

		private bool ExportFile(GalleryFile file) {
			return true;
		}
	}
	#endregion Implementation


}
