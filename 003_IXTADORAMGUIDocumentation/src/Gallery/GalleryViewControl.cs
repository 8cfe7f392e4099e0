/*
 * A user control that shows the documentation gallery as a tree, keeps that tree in step with the
 * singleton gallery root, lets the user point a selected mapping at another RTF file, and handles
 * in-place renaming of gallery folders and files. The constructor builds a TreeViewer over the
 * designer's tree view and registers the control as the viewer's text-edit provider for the
 * begin-edit, validating and validated hooks. The root's added, modified and removed events are
 * forwarded to the viewer on the UI thread. Every change the user makes is a gallery transaction
 * run through a ViewerTransactionWrapper, which receives flags telling it how to refresh the
 * viewer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Documentation.Doclets;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Documentation.Gallery;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.Core.Documentation.Gallery;
using System.Collections.Generic;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.GUI.Documentation.Gallery {
	public class GalleryViewControl : System.Windows.Forms.UserControl, ITextEditProvider {
		# region data members

		/// <summary>
		/// Wraps contentsTreeView, so it can only be built after InitializeComponent has created
		/// that tree view.
		/// </summary>
		private readonly TreeViewer viewer;
		
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Holds the path text box and browse button; Viewer_SelectionChanged enables or disables
		/// every child of it together.
		/// </summary>
		private System.Windows.Forms.Panel controlsPanel;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TextBox pathTextBox;
		private IXTADOR.AM.GUI.Viewers.TreeViewEx contentsTreeView;
		private System.Windows.Forms.OpenFileDialog openFileDialogDoclet;
		/// <summary>
		/// Fills the whole control and is hidden until ShowErrorMessage brings it to the front over
		/// the tree.
		/// </summary>
		private Label labelErrorMessage;
		private Panel panel1;

		#endregion


		#region constructor

		public GalleryViewControl() {
			InitializeComponent();

			// This must follow InitializeComponent, because contentsTreeView is still null before
			// that call.
			viewer = new TreeViewer(this.contentsTreeView);
			viewer.ContentProvider = new BaseWorkbenchContentProvider();
			viewer.LabelProvider = new WorkbenchImageListLabelProvider();
			viewer.Sorter = new GalleryViewerSorter();
			viewer.EditProvider = this;

			// Handlers are attached only after the viewer is fully configured, because every
			// handler uses it.
			WireUpEvents();
		}

		#endregion


		#region public properties

		public TreeViewer Viewer {
			get { return viewer; }
		}

		#endregion


		#region private methods

		private void WireUpEvents() {
			viewer.SelectionChanged += new SelectionChangedEventHandler(Viewer_SelectionChanged);
			// These handlers are attached to the singleton gallery root and are detached in
			// Dispose, so the root does not keep this control alive once it is disposed.
			IXTADOR.AM.Core.Documentation.Gallery.GalleryRoot.Instance.ElementAdded += new EventHandler<GalleryEventArgs>(Instance_ElementAdded);
			IXTADOR.AM.Core.Documentation.Gallery.GalleryRoot.Instance.ElementModified += new EventHandler<GalleryEventArgs>(Instance_ElementModified);
			IXTADOR.AM.Core.Documentation.Gallery.GalleryRoot.Instance.ElementRemoved += new EventHandler<GalleryEventArgs>(Instance_ElementRemoved);

		}

		/// <summary>
		/// Hides the path and browse row and covers the control with the label, which shows a
		/// localized message built from galleryRootPath; DisableErrorMessage undoes this in reverse
		/// order.
		/// </summary>
		public void ShowErrorMessage(string galleryRootPath) {
			controlsPanel.Visible = false;
			labelErrorMessage.BringToFront();
			labelErrorMessage.Visible = true;
			string message = DocumentationGuiPlugin.Message.Format("GalleryView.GalleryRootNotOnDisk.ErrorMessage", galleryRootPath);
			labelErrorMessage.Text = message;
		}

		public void DisableErrorMessage() {
			labelErrorMessage.SendToBack();
			labelErrorMessage.Visible = false;
			controlsPanel.Visible = true;
		}
		#endregion

		#region event handlers

		private void Instance_ElementRemoved(object sender, GalleryEventArgs e) {
			// Gallery events may be raised on a worker thread; Invoke runs this same handler
			// synchronously on the UI thread, and the return stops the handler from also touching
			// the tree on the worker thread.
			if (InvokeRequired) {
				this.Invoke(new EventHandler<GalleryEventArgs>(Instance_ElementRemoved), sender, e);
				return ;
			}

			// An element without a parent has no node to refresh beneath, so the event is ignored.
			GalleryElement parent=e.Element.Parent;
			if(parent==null)
				return;
			
			viewer.Refresh(parent,true);
		}

		private void Instance_ElementModified(object sender, GalleryEventArgs e) {
			if (InvokeRequired) {
				this.Invoke(new EventHandler<GalleryEventArgs>(Instance_ElementModified), sender, e);
				return;
			}
			viewer.Update(e.Element);
		}

		private void Instance_ElementAdded(object sender, GalleryEventArgs e) {
			if (InvokeRequired) {
				this.Invoke(new EventHandler<GalleryEventArgs>(Instance_ElementAdded), sender, e);
				return;
			}

			GalleryElement parent=e.Element.Parent;
			if(parent==null)
				return;

			viewer.Add(parent, e.Element);
		}


		/// <summary>
		/// Only structured selections are handled; any other kind leaves the text box and buttons
		/// as they were.
		/// </summary>
		private void Viewer_SelectionChanged(object sender, SelectionChangedEventArgs args) {
			IStructuredSelection sel = args.Selection as IStructuredSelection;
			if (sel != null) {
				IPath path=null;
				GalleryMapping map = sel.FirstElement as GalleryMapping;
				if (map != null) {
					// The path is shown relative to the doclets folder when that folder exists,
					// otherwise as a full path; a selection that is not a mapping clears the box.
					path=map.Path;
					if(GalleryRoot.DocletsFolder!=null)
						path=path.RelativeTo(GalleryRoot.DocletsFolder.Location);
				}
				pathTextBox.Text = path != null? path.ToOSString():string.Empty;
				// The browse button and text box start disabled in the designer and become enabled
				// only while a mapping is selected.
				bool enabled=map!=null;
				foreach (Control control in controlsPanel.Controls) {
					control.Enabled=enabled;
				}
			}
		}
		#endregion

		#region private methods

		/// <summary>
		/// Nothing happens unless the first selected element is a mapping; the dialog opens at its
		/// current file.
		/// </summary>
		private void btnBrowse_Click(object sender, System.EventArgs e) {
			GalleryMapping selectedMapping=viewer.Selection.FirstElement as GalleryMapping;
			if(selectedMapping==null)
				return;

			openFileDialogDoclet.FileName=selectedMapping.Path.ToOSString();
			openFileDialogDoclet.Filter="RichTextFormat(*rtf)|*rtf";
			DialogResult result=openFileDialogDoclet.ShowDialog();
			if(result==DialogResult.OK) {
				IPath path=new Path(openFileDialogDoclet.FileName);

				string message=DocumentationGuiPlugin.Message.Format("Action.ChangeMapping.TransName",selectedMapping.Type);
				// The transaction receives the mapping, the chosen path and the mapping file that
				// owns it; the Reselect flags make the viewer select the mapping again after the
				// change.
				ChangeMappingTransaction transaction=new ChangeMappingTransaction(message,selectedMapping, path, selectedMapping.ParentMappingFile);
				
				ViewerTransactionWrapper wrapper=new ViewerTransactionWrapper(message, transaction,viewer,GalleryActions.ViewerOptions.Reselect,GalleryActions.ViewerOptions.Reselect);
				wrapper.Do();
			}
		}
		#endregion


		#region ITextEditProvider implementation

		/// <summary>
		/// Cancels editing for anything that is not a gallery folder or file, for head folders and
		/// for the four default files; in every other case the editor starts with the element's
		/// current label.
		/// </summary>
		public void OnBeginEdit(object source, TextCancelEventArgs tce) {
			if(source is GalleryElement) {
				if(source is GalleryFolder) {
					GalleryFolder folder=source as GalleryFolder;
					if(folder is GalleryHeadFolder) {
						tce.Cancel=true;
						return;
					}
					tce.Text=folder.Label;
				}
				else if(source is GalleryFile) {
					GalleryFile file=source as GalleryFile;
					if(file==GalleryRoot.DefaultDocletFile || file==GalleryRoot.DefaultMappingFile || file==GalleryRoot.DefaultSectionFile || file==GalleryRoot.DefaultTemplateFile) {
						tce.Cancel=true;
						return;
					}
					tce.Text=file.Label;
				}
				else {
					tce.Cancel=true;
					return ;
				}
			}
			else {
				tce.Cancel=true;
				return ;
			}
		}

		/// <summary>
		/// Picks the rename route from the element's head folder: under the doclets folder, the
		/// rename may also update mappings that point at the element.
		/// </summary>
		public void OnValidated(object source, TextEventArgs te) {
			if (source == null)
				 return;

			if(source is GalleryElement) {
				if(source is GalleryFolder) {
					GalleryFolder folder=source as GalleryFolder;
					GalleryHeadFolder headFolder=GalleryHelpers.GetHeadFolder(folder);
					Assert.IsNotNull(headFolder);
					if(headFolder==GalleryRoot.DocletsFolder)
						ChangeDocletTypeFolderLabel(folder,te.Text);
					else
						ChangeFolderLabel(folder,te.Text);
				}
				else if(source is GalleryFile) {
					GalleryFile file=source as GalleryFile;
				GalleryFolder headFolder=GalleryHelpers.GetHeadFolder(file);
					Assert.IsNotNull(headFolder);
					if(headFolder==GalleryRoot.DocletsFolder)
						ChangeDocletTypeFileLabel(file,te.Text);
					else
						ChangeFileLabel(file,te.Text);
			}
        }
		}

		/// <summary>
		/// Cancels a rename when the element has no parent or a sibling already has the entered
		/// label, compared exactly with ==; sources that are not gallery elements are not
		/// cancelled.
		/// </summary>
		public void OnValidating(object source, TextCancelEventArgs tce) {
			if(source is GalleryElement) {
				if(source is GalleryFolder) {
					GalleryFolder folder=source as GalleryFolder;
					GalleryFolder parent=folder.Parent;
					if(parent==null) {
						tce.Cancel=true;
						return ;
					}
					// The folder being edited is among its own parent's children, so confirming
					// its unchanged label, for example "Intro" to "Intro", also cancels.
					foreach(GalleryFolder child in parent.FolderChildren) {
						if(child.Label==tce.Text) {
							tce.Cancel=true;
							return;
						}
					}
				}
				else if(source is GalleryFile) {
					GalleryFile file=source as GalleryFile;
					GalleryFolder parent=file.Parent;
					if(parent==null) {
						tce.Cancel=true;
						return ;
					}
					foreach(GalleryFile child in parent.FileChildren) {
						if(child.Label==tce.Text) {
							tce.Cancel=true;
							return;
						}
					}
				}
				else {
					return;
				}
			}
		}


		/// <summary>
		/// Plain rename with no mapping updates; the parent is refreshed and the child updated both
		/// before and after the transaction.
		/// </summary>
		void ChangeFolderLabel(GalleryFolder galleryFolder,string newLabel) {
			string message=DocumentationGuiPlugin.Message.Format("Action.ChangeLabelGalleryFolder.TransName",galleryFolder.Label);
			ChangeLabelGalleryFolderTransaction transaction=new ChangeLabelGalleryFolderTransaction(message,galleryFolder,newLabel);
			ViewerTransactionWrapper wrapper=new ViewerTransactionWrapper(message, transaction,viewer,GalleryActions.ViewerOptions.RefreshParent|GalleryActions.ViewerOptions.UpdateChild,GalleryActions.ViewerOptions.RefreshParent|GalleryActions.ViewerOptions.UpdateChild);

			wrapper.Do();
		}

		/// <summary>
		/// Collects every mapping whose path lies under this folder's location, because renaming
		/// the folder changes those paths.
		/// </summary>
		void ChangeDocletTypeFolderLabel(GalleryFolder galleryFolder,string newLabel) {
			List<GalleryMapping> mappings=new List<GalleryMapping>();
			IPath path=galleryFolder.Location;
			if(GalleryRoot.MappingFilesFolder!=null) {
				foreach(GalleryMappingFile mappingFile in GalleryRoot.MappingFilesFolder.MappingFiles) {
					foreach(GalleryMapping mapping in mappingFile.Mappings) {
						if(path.IsPrefixOf(mapping.Path)) {
							mappings.Add(mapping);
						}
					}
				}
			}

			List<GalleryMapping> updateMappings=null;
			if(mappings.Count>0) {
				string title=DocumentationGuiPlugin.Message.GetString("Transaction.RenameFileDocletsFolder.ModifyMappingFiles.Title");
				string message=DocumentationGuiPlugin.Message.GetString("Transaction.RenameFileDocletsFolder.ModifyMappingFile.Message");
				// All matching mappings start selected; cancelling the dialog drops the whole
				// rename, not only the mapping updates.
				ListSelectionDialog listSelDlg=new ListSelectionDialog(mappings.ToArray(),new FileContentProvider(),new FileLabelProvider(),title,message);

				listSelDlg.InitialSelection=mappings.ToArray();
				if(listSelDlg.ShowDialog()==DialogResult.Cancel)
					return;
				object[] updateMappingsArray=listSelDlg.Result;
				updateMappings=new List<GalleryMapping>();
				foreach(object mapping in updateMappingsArray) {
					if(mapping is GalleryMapping) {
						updateMappings.Add(mapping as GalleryMapping);
					}
				}
			}
			// Null means no mapping pointed into the folder, while an empty array means the user
			// confirmed the dialog with nothing ticked.
			GalleryMapping[] updateMappingsArrayList=updateMappings!=null?updateMappings.ToArray():null;
			string transName=DocumentationGuiPlugin.Message.Format("Action.ChangeLabelGalleryFolder.TransName",galleryFolder.Label);
			ChangeLabelGalleryFolderTransaction transaction=new ChangeLabelGalleryFolderTransaction(transName,galleryFolder,newLabel,updateMappingsArrayList);
			// Unlike the plain folder rename, this uses UpdateChild with Reselect instead of
			// RefreshParent.
			ViewerTransactionWrapper wrapper=new ViewerTransactionWrapper(transName, transaction,viewer,
				GalleryActions.ViewerOptions.UpdateChild|
				GalleryActions.ViewerOptions.Reselect,GalleryActions.ViewerOptions.UpdateChild|
				GalleryActions.ViewerOptions.Reselect);

			wrapper.Do();
		}

		void ChangeFileLabel(GalleryFile galleryFile,string newLabel) {
			string message=DocumentationGuiPlugin.Message.Format("Action.ChangeLabelGalleryFile.TransName",galleryFile.Label);
			ChangeLabelGalleryFileTransaction transaction=new ChangeLabelGalleryFileTransaction(message,galleryFile,newLabel);
			ViewerTransactionWrapper wrapper=new ViewerTransactionWrapper(message, transaction,viewer,GalleryActions.ViewerOptions.RefreshParent|GalleryActions.ViewerOptions.UpdateChild,GalleryActions.ViewerOptions.RefreshParent|GalleryActions.ViewerOptions.UpdateChild);
			wrapper.Do();
		}

		/// <summary>
		/// Same flow as the doclet folder rename, but only mappings that point at exactly this file
		/// qualify.
		/// </summary>
		void ChangeDocletTypeFileLabel(GalleryFile galleryFile,string newLabel) {
			List<GalleryMapping> mappings=new List<GalleryMapping>();
			IPath path=galleryFile.Location;
			if(GalleryRoot.MappingFilesFolder!=null) {
				foreach(GalleryMappingFile mappingFile in GalleryRoot.MappingFilesFolder.MappingFiles) {
					foreach(GalleryMapping mapping in mappingFile.Mappings) {
						// Paths are compared through their OS string forms, so this is an exact,
						// case-sensitive string match, not a prefix test.
						if(path.ToOSString()==mapping.Path.ToOSString()) {
							mappings.Add(mapping);
						}
					}
				}
			}

			List<GalleryMapping> updateMappings=null;
			if(mappings.Count>0) {
				string title=DocumentationGuiPlugin.Message.GetString("Transaction.RenameFileDocletsFolder.ModifyMappingFiles.Title");
				string message=DocumentationGuiPlugin.Message.GetString("Transaction.RenameFileDocletsFolder.ModifyMappingFile.Message");
				ListSelectionDialog listSelDlg=new ListSelectionDialog(mappings.ToArray(),new FileContentProvider(),new FileLabelProvider(),title,message);

				listSelDlg.InitialSelection=mappings.ToArray();
				if(listSelDlg.ShowDialog()==DialogResult.Cancel)
					return;
				object[] updateMappingsArray=listSelDlg.Result;
				updateMappings=new List<GalleryMapping>();
				foreach(object mapping in updateMappingsArray) {
					if(mapping is GalleryMapping) {
						updateMappings.Add(mapping as GalleryMapping);
					}
				}
			}
			GalleryMapping[] updateMappingsArrayList=updateMappings!=null?updateMappings.ToArray():null;
			string transName=DocumentationGuiPlugin.Message.Format("Action.ChangeLabelGalleryFile.TransName",galleryFile.Label);
			ChangeLabelGalleryFileTransaction transaction=new ChangeLabelGalleryFileTransaction(transName,galleryFile,newLabel,updateMappingsArrayList);
			ViewerTransactionWrapper wrapper=new ViewerTransactionWrapper(transName, transaction,viewer,
				GalleryActions.ViewerOptions.RefreshParent|
				GalleryActions.ViewerOptions.UpdateChild,GalleryActions.ViewerOptions.RefreshParent|
				GalleryActions.ViewerOptions.UpdateChild);

			wrapper.Do();
		}
		#endregion

		#region IDisposable implementation
		/// <summary>
		/// Removing a new delegate works because delegates with the same target and method compare
		/// equal; without this, the singleton root would keep the disposed control alive and keep
		/// calling it.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				IXTADOR.AM.Core.Documentation.Gallery.GalleryRoot.Instance.ElementAdded -= new EventHandler<GalleryEventArgs>(Instance_ElementAdded);
				IXTADOR.AM.Core.Documentation.Gallery.GalleryRoot.Instance.ElementModified -= new EventHandler<GalleryEventArgs>(Instance_ElementModified);
				IXTADOR.AM.Core.Documentation.Gallery.GalleryRoot.Instance.ElementRemoved -= new EventHandler<GalleryEventArgs>(Instance_ElementRemoved);
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// The error label starts hidden, the path row is docked at the top, and the tree fills the
		/// space left below it.
		/// </summary>
		private void InitializeComponent() {
			this.controlsPanel = new System.Windows.Forms.Panel();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.pathTextBox = new System.Windows.Forms.TextBox();
			this.contentsTreeView = new IXTADOR.AM.GUI.Viewers.TreeViewEx();
			this.openFileDialogDoclet = new System.Windows.Forms.OpenFileDialog();
			this.labelErrorMessage = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.controlsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// controlsPanel
			// 
			this.controlsPanel.Controls.Add(this.btnBrowse);
			this.controlsPanel.Controls.Add(this.pathTextBox);
			this.controlsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.controlsPanel.Location = new System.Drawing.Point(0, 0);
			this.controlsPanel.Name = "controlsPanel";
			this.controlsPanel.Size = new System.Drawing.Size(320, 24);
			this.controlsPanel.TabIndex = 0;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.Enabled = false;
			this.btnBrowse.Location = new System.Drawing.Point(292, 0);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(28, 23);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// pathTextBox
			// 
			this.pathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pathTextBox.Enabled = false;
			this.pathTextBox.Location = new System.Drawing.Point(0, 2);
			this.pathTextBox.Name = "pathTextBox";
			this.pathTextBox.ReadOnly = true;
			this.pathTextBox.Size = new System.Drawing.Size(289, 20);
			this.pathTextBox.TabIndex = 0;
			// 
			// contentsTreeView
			// 
			this.contentsTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contentsTreeView.Location = new System.Drawing.Point(0, 24);
			this.contentsTreeView.Name = "contentsTreeView";
			this.contentsTreeView.Size = new System.Drawing.Size(320, 428);
			this.contentsTreeView.TabIndex = 1;
			// 
			// labelErrorMessage
			// 
			this.labelErrorMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelErrorMessage.Location = new System.Drawing.Point(0, 0);
			this.labelErrorMessage.Name = "labelErrorMessage";
			this.labelErrorMessage.Size = new System.Drawing.Size(320, 452);
			this.labelErrorMessage.TabIndex = 2;
			this.labelErrorMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelErrorMessage.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(320, 428);
			this.panel1.TabIndex = 3;
			// 
			// GalleryViewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.contentsTreeView);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.controlsPanel);
			this.Controls.Add(this.labelErrorMessage);
			this.Name = "GalleryViewControl";
			this.Size = new System.Drawing.Size(320, 452);
			this.controlsPanel.ResumeLayout(false);
			this.controlsPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
