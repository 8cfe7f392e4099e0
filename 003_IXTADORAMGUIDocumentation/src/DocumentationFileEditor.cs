using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Model;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Providers;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.GUI.Widgets;

namespace IXTADOR.AM.GUI.Documentation
{
	/// <summary>
	/// An editor that supports structured editing of documentation files.
	/// </summary>
	public class DocumentationFileEditor : StructuredFileEditor, IContentProvider, IDisposable
	{
		#region Begin Fields
		#region Protected Fields

		/// <summary>
		/// Viewers fed by this editor as content provider, guarded by locking the list itself; they
		/// are told about changes to the documentation root.
		/// </summary>
		protected ArrayList viewers;

		#endregion
		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of <see cref="DocumentationFileEditor"/>.
		/// </summary>
		public DocumentationFileEditor()
		{
			viewers = new ArrayList();
		}

		#endregion

		#region IContentProvider

		/// <summary>
		/// A viewer is registered when it receives its first input (old input null) and dropped
		/// when its input is cleared (new input null); a switch between two non-null inputs changes
		/// nothing.
		/// </summary>
		public void InputChanged(Viewer viewer, object oldInput, object newInput)
		{
			// register underlying viewer
			if(oldInput == null)
			{
				// because the IStructuredViewer interface does not provide access to the contained
				// control, we need to make several checks to determine the viewers needs
				lock(viewers)
				{
					if(viewer != null && !viewers.Contains(viewer))
					{
						viewers.Add(viewer);
					}
				}
			}

			// unregister underlying viewer
			if(newInput == null)
			{
				lock(viewers)
				{					
					if(viewers.Contains(viewer))
					{
						viewers.Remove(viewer);
					}
				}
			}
		}

		#endregion

		#region Overrides

		public override void Init(IEditorSite editorSite, IEditorInput input)
		{
			base.Init(editorSite, input);

			// The root is looked up from the file; with no file or no loaded root nothing is
			// subscribed, and ValidateRoot still runs with null.
			DocumentationRoot root = file != null ? DocumentationFileManager.GetRoot(file) : null;

			if(root != null)
			{
				RootSubscribe(root);				
				this.IsDirty = root.Dirty;
			}

			ValidateRoot(root);
		}

		public override void Dispose()
		{
			// Must unsubscribe from the same root as Init, otherwise the root would keep raising
			// events into a disposed editor.
			DocumentationRoot root = file != null ? DocumentationFileManager.GetRoot(file) : null;

			if(root != null)
			{
				RootUnsubscribe(root);				
			}

			base.Dispose();
			// Collapses the file node in the viewers before the list is cleared, since afterwards
			// no viewer can be reached.
			ViewersSetExpandedElement(file, false);
			viewers.Clear();
		}

		#endregion

		#region Event handling

		private void RootSubscribe(DocumentationRoot root)
		{
			root.ElementAdded += new EventHandler<DocumentationEventArgs>(Root_ElementAdded);
			root.ElementRemoved += new EventHandler<DocumentationEventArgs>(Root_ElementRemoved);
			root.ElementModified += new EventHandler<DocumentationEventArgs>(Root_ElementModified);
			root.ElementMovedUpDown += new EventHandler<DocumentationEventArgs>(Root_ElementMovedUpDown);
			root.DirtyChanged += new EventHandler(Root_DirtyChanged);
		}
		private void RootUnsubscribe(DocumentationRoot root)
		{
			// Removing with new delegate instances works because delegate equality compares target
			// and method, not instance.
			root.ElementAdded -= new EventHandler<DocumentationEventArgs>(Root_ElementAdded);
			root.ElementRemoved -= new EventHandler<DocumentationEventArgs>(Root_ElementRemoved);
			root.ElementModified -= new EventHandler<DocumentationEventArgs>(Root_ElementModified);
			root.ElementMovedUpDown -= new EventHandler<DocumentationEventArgs>(Root_ElementMovedUpDown);
			root.DirtyChanged -= new EventHandler(Root_DirtyChanged);
		}

		private void Root_ElementAdded(object source, DocumentationEventArgs e)
		{
			DocumentationElement element = e.Element;
			if(element != null && element.Parent != null)
			{
				object parent = element.Parent;

				// the parent cannot be the root file (which is not the same as the actual file!),
				// so we check for that here
				if(parent is DocumentationRoot)
				{
					// Viewers show the workspace file as the tree node above top-level elements,
					// so a root parent is mapped to its file before being passed to them.
					parent = DocumentationFileManager.GetFile((DocumentationRoot)parent);						
				}

				lock(viewers)
				{
					// Tree viewers can insert the single new node; other structured viewers
					// refresh the parent, and plain viewers refresh completely.
					for(int index = 0, length = viewers.Count; index < length; index++)
					{
						Viewer viewer = (Viewer)viewers[index];
						if(viewer is TreeViewer)
						{
							((TreeViewer)viewer).Add(parent, element);
						}
						else if(viewer is StructuredViewer)
						{
							((StructuredViewer)viewer).Refresh(parent);
						}
						else if(viewer != null)
						{
							viewer.Refresh();
						}
					}
				}	

			}

			// update the viewer that is associated with the root				
			ViewersUpdate(DocumentationFileManager.GetFile(source as DocumentationRoot));
		}

		private void Root_ElementRemoved(object source, DocumentationEventArgs e)
		{
			DocumentationElement element = e.Element;
			if(element != null && element.Parent != null)
			{
				object parent = element.Parent;

				// the parent cannot be the root file (which is not the same as the actual file!),
				// so we check for that here
				if(parent is DocumentationRoot)
				{
					parent = DocumentationFileManager.GetFile((DocumentationRoot)parent);						
				}
				// Removal and reordering change the parent's child list, so the parent is
				// refreshed rather than the element itself updated.
				ViewersRefresh(parent);
			}

			// update the viewer that is associated with the root				
			ViewersUpdate(DocumentationFileManager.GetFile(source as DocumentationRoot));
		}

		private void Root_ElementModified(object source, DocumentationEventArgs e)
		{
			ViewersUpdate(e.Element);

			// update the viewer that is associated with the root				
			ViewersUpdate(DocumentationFileManager.GetFile(source as DocumentationRoot));
		}

		private void Root_ElementMovedUpDown(object source, DocumentationEventArgs e)
		{
			DocumentationElement element = e.Element;
			if(element != null && element.Parent != null)
			{
				object parent = element.Parent;

				// the parent cannot be the root file (which is not the same as the actual file!),
				// so we check for that here
				if(parent is DocumentationRoot)
				{
					parent = DocumentationFileManager.GetFile((DocumentationRoot)parent);						
				}
				ViewersRefresh(parent);
			}

			// update the viewer that is associated with the root				
			ViewersUpdate(DocumentationFileManager.GetFile(source as DocumentationRoot));
		}

		private void Root_DirtyChanged(object source, EventArgs e)
		{
			DocumentationRoot root = source as DocumentationRoot;
			if(root != null)
			{
				// Mirrors the model's dirty flag onto the editor, then updates the file node so
				// its label reflects the new state.
				this.IsDirty = root.Dirty;
				ViewersUpdate(DocumentationFileManager.GetFile(root));
			}
		}

		private void ViewersUpdate(object element)
		{
			// Null is ignored, which covers events whose root has no file mapping.
			if(element == null)
			{
				return;
			}

			lock(viewers)
			{
				for(int index = 0, length = viewers.Count; index < length; index++)
				{
					Viewer viewer = (Viewer)viewers[index];
					if(viewer is StructuredViewer)
					{
						((StructuredViewer)viewer).Update(element);
					}
					else if(viewer != null)
					{
						viewer.Refresh();
					}
				}
			}	
		}

		private void ViewersRefresh(object element)
		{
			if(element == null)
			{
				return;
			}

			lock(viewers)
			{
				for(int index = 0, length = viewers.Count; index < length; index++)
				{
					Viewer viewer = (Viewer)viewers[index];
					if(viewer is StructuredViewer)
					{
						((StructuredViewer)viewer).Refresh(element);
					}
					else if(viewer != null)
					{
						viewer.Refresh();
					}
				}
			}	
		}

		private void ViewersSetExpandedElement(object element, bool expanded)
		{
			if(element == null)
			{
				return;
			}

			lock(viewers)
			{
				for(int index = 0, length = viewers.Count; index < length; index++)
				{
					Viewer viewer = (Viewer)viewers[index];
					if(viewer is TreeViewer)
					{
						((TreeViewer)viewer).SetExpandedElement(element, expanded);
					}
					else if(viewer != null)
					{
						viewer.Refresh();
					}
				}
			}	
		}

		#endregion

		#region Helpers

		private void ValidateRoot(DocumentationRoot root)
		{
			// Runs on every open; only a failing status leads to logging and the modal dialog,
			// which blocks until closed.
			IStatus status = DocumentationElementValidator.Validate(root);

			if(!status.IsOK)
			{
				// collect necessary information for message substitution

				// file name and URI
				string fileName = file != null ? file.Name : string.Empty;

				// full project URI (relative to the workspace root)
				IPath fileURI = file != null ? new Path(file.URI) : Path.Empty;

				// project name
				IProject project = file != null ? file.Project : null;
				string projectName = project != null ? project.Name : string.Empty;

				// project URI (relative to the workspace root)
				IPath projectURI = project != null ? new Path(project.RootFolder.URI) : Path.Empty;

				// file URI (relative to the project root folder)
				string relativeURI = fileURI.RelativeTo(projectURI).ToOSString();

				// file URI (relative to the workspace root)
				string fullURI = new Path(projectName).Append(relativeURI).ToOSString();

				string message = DocumentationGuiPlugin.Message.Format(
					"ValidateDocumentationFile.ValidatingErrors", fileName, fullURI) + Environment.NewLine;

				// collect error messages
				List<string> errors = new List<string>();
				// A multi-status contributes one line per child, otherwise the single status
				// message is used; the same texts fill both the log entry and the dialog list.
				if(status.IsMultiStatus)
				{
					IStatus[] children = status.Children;
					for(int index = 0, length = children.Length; index < length; index++)
					{
						message += children[index].Message + Environment.NewLine;
						errors.Add(children[index].Message);
					}
				}
				else
				{
					message += status.Message;
					errors.Add(status.Message);
				}

				// log error message
				IStatus log = Status.CreateWarning(message);
				DocumentationGuiPlugin.Log(log);

				string title = DocumentationGuiPlugin.Message.GetString(
					"ValidateDocumentationFile.ErrorsDialog.Title");
				string detail = DocumentationGuiPlugin.Message.Format(
					"ValidateDocumentationFile.ErrorsDialog.Message", fileName);
				ErrorsDialog dialog = new ErrorsDialog(title, detail, errors.ToArray());
				dialog.ShowDialog();
			}
		}

		#endregion
	}
}
