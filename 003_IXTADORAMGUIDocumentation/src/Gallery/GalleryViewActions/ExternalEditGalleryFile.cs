/*
 * Opens the first selected gallery file with the shell's "open" verb, so the program associated
 * with its type edits it; nothing happens if no gallery file is selected or the file is absent on
 * disk.
 */
using System;
using System.IO;
using IXTADOR.AM.GUI.Actions;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Util.Win32Api;

namespace IXTADOR.AM.GUI.Documentation.Gallery.GalleryViewActions {
	public class ExternalEditGalleryFile : ObjectActionDelegate {
		public override void Run( IAction action ) {
			IStructuredSelection selection = Selection as IStructuredSelection;
			GalleryFile file = selection == null ? null : selection.FirstElement as GalleryFile;
			if ( file == null )
				return;

			string path = file.Location.ToOSString();
			if ( File.Exists( path ) )
				Shell.ShellExecute( IntPtr.Zero, "open", path, String.Empty, String.Empty, 1 );
		}
	}
}
