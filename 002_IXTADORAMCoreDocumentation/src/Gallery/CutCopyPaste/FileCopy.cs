/*
 * Copies one file to another path, with optional overwrite, and reports success as a bool instead
 * of throwing.
 */
using System;
using System.IO;

namespace IXTADOR.AM.Core.Documentation.Gallery.CutCopyPaste {

	public class FileCopy {

		private readonly string sourceFile;
		private readonly string destinationFile;
		private readonly bool overwriteFile;

		public FileCopy(string sourceFile, string destinationFile, bool overwriteFile) {
			this.sourceFile = sourceFile;
			this.destinationFile = destinationFile;
			this.overwriteFile = overwriteFile;
		}

		public bool Copy() {
			// A null source or destination returns false without trying the copy.
			if (sourceFile == null || destinationFile == null)
				return false;

			try {
				// With overwriteFile false, an existing destination makes File.Copy throw, which
				// is logged and returned as false.
				File.Copy(sourceFile, destinationFile, overwriteFile);
			} catch (Exception e) {
				DocumentationPlugin.Log(e);
				return false;
			}
			return true;
		}
	}
}
