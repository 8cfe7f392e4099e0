using System;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Views.Navigator;
using IXTADOR.AM.GUI.Workbench;

namespace IXTADOR.AM.GUI.Documentation {
	/// <summary>
	/// This is the editor for the documentation elements such as element given in
	/// the Navigator.
	/// To open the specific element in the editors, The input has to be ObjectEditorInput
	/// </summary>
	internal class DocumentationElementEditor : Editor {
		#region implementation for Editor class
		/// <summary>
		/// Init never yields a usable editor: it only redirects the input, then always throws
		/// OperationCanceledException so the caller abandons opening. Any other input type reaches
		/// the throw directly.
		/// </summary>
		public override void Init(IEditorSite editorSite, IEditorInput input) {
			ObjectEditorInput oinput = input as ObjectEditorInput;
			object targetObject = (oinput != null) ? oinput.TargetObject : null;
			if (targetObject is DocumentationProjectData) {
				OpenProjectData((DocumentationProjectData)targetObject);
			} else if (targetObject is DocumentationLink) {
				OpenLink((DocumentationLink)targetObject);
			}
			// Any subject which calls this Init method should catch
			// OperationCanceledException and pass the error to data
			throw new OperationCanceledException();
		}

		/// <summary>
		/// Always null, since Init always throws and no editor control is ever shown.
		/// </summary>
		public override Control Control {
			get {
				return null;
			}
		}
		#endregion

		#region implementation for methods
		/// <summary>
		/// Select the first object of DocumentationProjectData in the resource navigator
		/// </summary>
		/// <param name="data"></param>
		protected void OpenProjectData(DocumentationProjectData data) {
			// Each link in the chain may be null; without a project the selection step is skipped.
			DocumentationRoot root = data.Root;
			IFile file = (root != null ? DocumentationFileManager.GetFile(root) : null);
			IProject project = (file != null ? file.Project : null);
			if (project == null) {
				return;
			}

			// If input has some children, the first child is taken
			Object[] children = data.Objects;
			object firstObject = null;
			// Both branches take the first child; an empty array leaves firstObject null and the
			// method returns.
			if (children.Length == 1) {
				firstObject = children[0];
			} else if (children.Length > 1) {
				firstObject = children[0];
			}
			if (firstObject == null) {
				return;
			}
			TreeViewer viewer = ResourceNavigator.Instance.Viewer;
			if (viewer == null) {
				return;
			}

			// Selection is set first so EnsureSelectionVisible scrolls to the new object.
			viewer.Selection = new StructuredSelection(firstObject);
			viewer.EnsureSelectionVisible();
		}

		protected void OpenLink(DocumentationLink link) {
			string linkpath = link.Path.ToOSString();
			// A missing file is ignored silently; ShellExecute opens the file with its registered
			// program.
			if (System.IO.File.Exists(linkpath)) {
				IXTADOR.AM.Util.Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", linkpath,
					string.Empty, string.Empty, 1 /* shellcon.SW_SHOWNORMAL */);
			}
		}
		#endregion
	}

}
