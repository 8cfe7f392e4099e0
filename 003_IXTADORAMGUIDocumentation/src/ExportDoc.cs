/*
 * Exports a selected documentation file to a Word document. If needed, the file is opened through
 * its structured file manager; its root is then read and the export license checked. An options
 * dialog supplies the target name. Next the editor is saved, and the user is asked to retry while
 * the target is open. The writer then runs in a progress dialog through a wrapper that keeps its
 * result. On a true result, logged writer errors are shown and logged as one warning, and the
 * document is opened with the shell.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Controls;
using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Progress;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Workbench;
using IXTADOR.AM.Util.Win32Api;
using IXTADOR.AM.GUI.Plugin;

namespace IXTADOR.AM.GUI.Documentation
{
	public class ExportDoc : NavigatorObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;
			IFile file = (selection != null) ? selection.FirstElement as IFile : null;

			if (file == null)
			{
				return;
			}

			IStructuredFileManager manager = ResourcesPlugin.StructuredFileTypeManager.GetManager(file);
			if (manager != null && !manager.IsOpen(file))
			{
				// GetRoot is called afterwards, so a closed file is opened first, with progress
				// tied to the file. A file with no manager goes on as it is.
				manager.Open(file, ProgressMonitor.Associated(file));
			}

			DocumentationRoot root = DocumentationFileManager.GetRoot(file);

			if (root == null)
			{
				return;
			}

			if (!DocumentationGuiPlugin.LicenseCheckExport(root, true))
			{
				return;
			}

			ExportDocumentationOptions options = new ExportDocumentationOptions(root);

			// An empty target file name is treated like a cancelled dialog.
			if (options.ShowDialog() != DialogResult.OK ||
				string.Empty == options.FileName)
			{
				return;
			}

			IEditor editor = GUIPlugin.Workbench.WorkbenchLayout.GetEditor(new FileEditorInput(file));
			// A false return from saving the open editor stops the export before anything is
			// written.
			if (editor != null && !GUIPlugin.Workbench.WorkbenchLayout.SaveEditor(editor, true))
			{
				return;
			}

			if (WordDocumentWriter.DocumentIsOpened(options.FileName))
			{
				DialogResult retry;
				string s = DocumentationGuiPlugin.Message.Format("Action.ExportDoc.Opened.Text", options.FileName);
				string t = DocumentationGuiPlugin.Message.GetString("Action.ExportDoc.Opened.Caption");

				// The message repeats each time Retry is pressed while the target is still open.
				// The loop ends on Cancel, or on Retry once the document is closed; only Cancel
				// stops the action.
				do
				{
					retry = MessageBox.Show(GUIPlugin.Workbench, s, t, MessageBoxButtons.RetryCancel);
				}
				while (DialogResult.Retry == retry &&
						WordDocumentWriter.DocumentIsOpened(options.FileName));

				if (DialogResult.Cancel == retry)
				{
					return;
				}
			}

			WordDocumentWriter writer = new WordDocumentWriter(root, GetProject(file), options.Options);

			WordDocumentWriterWrapper wrapper = new WordDocumentWriterWrapper(writer, options.FileName);

			ProgressMonitorDialog dlg = new ProgressMonitorDialog();
			dlg.Text = DocumentationGuiPlugin.Message.GetString("Action.ExportDoc.Progress.Title");
			dlg.ControlBox = false;
			// The wrapper's Write is adapted into the runnable that the progress dialog calls with
			// its monitor.
			dlg.Run(false, true, new RunnableWithProgressAdapter(new RunnableWithProgressDelegate(wrapper.Write)));

			// A null value means Write never stored a result. Both null and false end the action
			// without any message.
			if (wrapper.WriteReturnValue != null)
			{
				if (true == wrapper.WriteReturnValue)
				{
					string[] errors = writer.ErrorBuilder.LogedErrors;
					if (errors != null &&
						errors.Length > 0)
					{
						// Show Errors
						ErrorsDialog errorsDialog = new ErrorsDialog(DocumentationGuiPlugin.Message.GetString("ErrorsDialog.ExportToWordDocument.Title"),
							DocumentationGuiPlugin.Message.Format("ErrorsDialog.ExportToWordDocument.Message", file.Name),
							errors);

						errorsDialog.Show(GUIPlugin.Workbench.WorkbenchLayout.Workbench);

						// Log Errors
						StringBuilder message = new StringBuilder();
						for (int i = 0, count = errors.Length; i < count; ++i)
						{
							// Errors are numbered from 1, one per line: two errors give "1. first"
							// and "2. second".
							message.Append((i + 1) + ". " + errors[i] + Environment.NewLine);
						}

						DocumentationGuiPlugin.Log(Status.CreateWarning(message.ToString()));
					}

					if (File.Exists(options.FileName))
					{
						// Show command 1 opens the document in a normal window of its associated
						// program.
						Shell.ShellExecute(System.IntPtr.Zero, "open", options.FileName, string.Empty, string.Empty, 1);
					}
				}
			}
		}

		/// <summary>
		/// Carries the writer and the target path into the progress runnable, whose delegate takes
		/// only a monitor. It keeps the writer's result for Run to read after the dialog closes.
		/// </summary>
		protected class WordDocumentWriterWrapper
		{
			public WordDocumentWriter wordWriter;
			public string exportTargetDocument;
			/// <summary>
			/// A nullable value, so Run can tell a write that never finished from one that returned
			/// false.
			/// </summary>
			public bool? WriteReturnValue = null;

			public WordDocumentWriterWrapper(WordDocumentWriter wordWriter, string exportTargetDocument)
			{
				this.wordWriter = wordWriter;
				this.exportTargetDocument = exportTargetDocument;
			}

			public void Write(IProgressMonitor monitor)
			{
				WriteReturnValue = wordWriter.Write(exportTargetDocument, monitor);
			}
		}
	}
}
