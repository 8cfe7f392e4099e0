/*
 * Opens the target of the selected documentation link with the shell's associated program. A link
 * whose target file does not exist is skipped without any message.
 */
using System;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using System.IO;
using IXTADOR.AM.Util.Win32Api;

namespace IXTADOR.AM.GUI.Documentation
{
	public class OpenDocumentationLink : ObjectActionDelegate
	{
		public override void Run(IAction action)
		{
			IStructuredSelection selection = Selection as IStructuredSelection;
			DocumentationLink link = (selection != null) ? selection.FirstElement as DocumentationLink : null;

			if (link == null)
			{
				return;
			}

			if (File.Exists(link.Path.ToOSString()))
			{
				// Show command 1 opens the target in a normal window.
				Shell.ShellExecute(System.IntPtr.Zero, "open", link.Path.ToOSString(), string.Empty, string.Empty, 1);
			}
		}
	}
}
