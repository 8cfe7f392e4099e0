/*
 * Base for undoable gallery commands that expose the object they act on, plus a command that
 * creates a gallery file. The file is created as a copy of a template or, failing that, empty, and
 * is then added to its parent folder. Undo deletes the file from disk and removes it from the
 * folder. The head folder's file watcher is switched off around each disk change and back on
 * afterwards, on failure paths too.
 */
using System;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Command;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
	public abstract class GalleryTransactionBase : CommandBase
	{
		protected GalleryTransactionBase(string cmdName) : base(cmdName)
		{
		}
		/// <summary>
		/// The gallery object the command acts on, or null when it has none.
		/// </summary>
		public abstract object TargetObject { get; }
	}

	public class NewFileTransactionBase : GalleryTransactionBase
	{
		private GalleryFolder parentFolder;
		private readonly IPath path;
		private readonly IPath templatePath;

		GalleryFile file;
		public NewFileTransactionBase(string cmdName, IPath path, GalleryFolder parentFolder, IPath templatePath)
			: base(cmdName)
		{
			this.parentFolder = parentFolder;
			this.path = path;
			this.templatePath = templatePath;
		}

		public NewFileTransactionBase(string cmdName, IPath path, GalleryFolder parentFolder, GalleryFile template)
			: base(cmdName)
		{
			this.parentFolder = parentFolder;
			this.path = path;
			if (template != null)
				templatePath = template.Location;
		}

		public override bool Execute()
		{
			// With no parent folder, no file work is done and the base result is returned.
			if (parentFolder == null)
				return base.Execute();

			if (!System.IO.Directory.Exists(parentFolder.Location.ToOSString()))
			{
				parentFolder = null;
				return false;
			}

			GalleryHeadFolder hf = GalleryHelpers.GetHeadFolder(parentFolder);
			if (hf != null)
				hf.EnableFileWatcher = false;

			// A missing template is not an error; an empty file is created instead.
			if (templatePath != null && System.IO.File.Exists(templatePath.ToOSString()))
			{
				try
				{
					// Copied without overwrite, so an existing file at the target path makes the
					// command fail.
					System.IO.File.Copy(templatePath.ToOSString(), path.ToOSString());
				}
				catch (Exception ex)
				{
					DocumentationPlugin.Log(ex);
					if (hf != null)
						hf.EnableFileWatcher = true;
					return false;
				}
			}
			else
			{
				try
				{
					// The stream returned by Create is disposed at once so the new file is not
					// left open.
					System.IO.File.Create(path.ToOSString()).Dispose();
				}
				catch (Exception ex)
				{
					DocumentationPlugin.Log(ex);
					if (hf != null)
						hf.EnableFileWatcher = true;
					return false;
				}
			}

			if (hf != null)
				hf.EnableFileWatcher = true;

			// Created only once, so a redo adds back the same GalleryFile object that the undo
			// removed.
			if (file == null)
				file = new GalleryFile(parentFolder, path.ToOSString());

			parentFolder.AddChild(file);
			return base.Execute();
		}

		public override bool Unexecute()
		{
			if (parentFolder == null || file == null)
				return base.Unexecute();

			if (!System.IO.Directory.Exists(parentFolder.Location.ToOSString()))
			{
				parentFolder = null;
				return false;
			}
			
			// If the file has vanished from disk, the command drops its target and fails.
			if (!System.IO.File.Exists(file.Location.ToOSString()))
			{
				file = null;
				return false;
			}

			GalleryHeadFolder hf = GalleryHelpers.GetHeadFolder(parentFolder);
			if (hf != null)
				hf.EnableFileWatcher = false;

			try
			{
				System.IO.File.Delete(path.ToOSString());
			}
			catch (Exception ex)
			{
				DocumentationPlugin.Log(ex);
				if (hf != null)
					hf.EnableFileWatcher = true;
				return false;
			}

			if (hf != null)
				hf.EnableFileWatcher = true;

			parentFolder.RemoveChild(this.TargetObject as GalleryElement);
			return base.Unexecute();
		}

		public override object TargetObject
		{
			get { return file; }
		}
	}
}
