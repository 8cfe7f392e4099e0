/*
 * Undoable command that adds a type-to-path mapping to a gallery mapping file and removes it again
 * on undo, saving the file each time.
 */
using System;

using IXTADOR.AM.Core.Runtime;
using System.IO;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
	public class AddExistingMappingTransaction : GalleryTransactionBase
	{
		private GalleryMapping mapping;
		private readonly string type;
		private readonly IPath path;
		private GalleryMappingFile mappingFile;

		public AddExistingMappingTransaction(string cmdName, string itsType,
			IPath itsPath, GalleryMappingFile itsMappingFile)
			: base(cmdName)
		{
			type = itsType;
			path = itsPath;
			mappingFile = itsMappingFile;
		}

		public override bool Execute()
		{
			if (mappingFile == null)
				return false;

			// If the file is gone from disk, the mapping file is dropped, and this call and later
			// ones fail.
			if (!File.Exists(mappingFile.Location.ToOSString()))
			{
				mappingFile = null;
				return false;
			}

			try
			{
				// Built only once, so a redo adds the same mapping object that the undo removed.
				if (mapping == null)
					mapping = new GalleryMapping(type, path, mappingFile);

				mappingFile.AddMapping(mapping);
				mappingFile.Save();
			}
			catch (Exception ex)
			{
				// Failures are logged and reported as false instead of being thrown.
				DocumentationPlugin.Log(ex);
				return false;
			}

			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (mappingFile == null || mapping == null)
				return false;

			if (!File.Exists(mappingFile.Location.ToOSString()))
			{
				mappingFile = null;
				return false;
			}

			try
			{
				mappingFile.RemoveMapping(mapping);
				mappingFile.Save();
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				return false;
			}

			return base.Unexecute();
		}

		public override object TargetObject
		{
			get { return mapping; }
		}
	}
}
