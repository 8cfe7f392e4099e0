namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
	using System;
	using System.IO;

	using IXTADOR.AM.Core.Runtime;
	using IXTADOR.AM.Util;

	/// <summary>
	/// Implements the ability to change the label of a <see cref="GalleryFolder"/>
	/// and to store the changes within a <see cref="Transaction"/>.
	/// </summary>
	public class ChangeLabelGalleryFolderTransaction : GalleryTransactionBase
	{
		#region Fields

		private GalleryFolder galleryFolder;
		private readonly string newLabel;
		private readonly string oldLabel;
		/// <summary>
		/// This stays null when the three-argument constructor is used; then no mappings are
		/// rewritten.
		/// </summary>
		private readonly GalleryMapping[] docletsToModify;

		#endregion
		
		/// <summary>
		/// Initializes a <see cref="ChangeLabelGalleryFolderTransaction"/> operation.
		/// </summary>
		/// <param name="cmdName">the name of the operation</param>
		/// <param name="galleryFolder">the folder that is to modify</param>
		/// <param name="newLabel">the new label name</param>
		public ChangeLabelGalleryFolderTransaction(string cmdName, GalleryFolder galleryFolder, string newLabel)
			: base(cmdName)
		{
			this.galleryFolder	= galleryFolder;
			this.newLabel		= newLabel;
			// The old label is taken here so that Unexecute can rename the folder back.
			this.oldLabel		= galleryFolder.Label;
		}

		/// <summary>
		/// Initializes a <see cref="ChangeLabelGalleryFolderTransaction"/> operation.
		/// </summary>
		/// <param name="cmdName">the name of the operation</param>
		/// <param name="galleryFolder">the folder that is to modify</param>
		/// <param name="newLabel">the new label name</param>
		/// <param name="docletsToModify">the predecisions to modify</param>
		public ChangeLabelGalleryFolderTransaction(string cmdName, GalleryFolder galleryFolder, string newLabel, GalleryMapping[] docletsToModify)
			: this(cmdName, galleryFolder, newLabel)
		{
			this.docletsToModify = docletsToModify;
		}

		/// <summary>
		/// Renames the <see cref="GalleryFolder"/> to the specified new name.
		/// </summary>
		/// <returns><b>True</b> is the operation was successfull; otherwise, <b>false</b>.</returns>
		public override bool Execute()
		{
			// do some action
			if (galleryFolder != null)
			{
				// If the folder no longer exists, the target is cleared, so later calls do nothing
				// and end in the base method.
				if (!Directory.Exists(galleryFolder.Location.ToOSString()))
				{
					// the folder to rename was already removed
					// from the file system by an other process
					galleryFolder = null;
					return false;
				}

				// get the related model headfolder
				GalleryHeadFolder headFolder = GalleryHelpers.GetHeadFolder(galleryFolder);
				if (headFolder != null)
				{
					// The watcher is paused so that the move does not come back as rename events
					// that would change the model a second time.
					headFolder.EnableFileWatcher = false;
				}

				// create a new filename
				IPath newPath = galleryFolder.Location.RemoveLastSegments(1).Append(newLabel);

				// rename the file
				try
				{
					Directory.Move(galleryFolder.Location.ToOSString(), newPath.ToOSString());
				}
				catch (Exception e)
				{
                    DocumentationPlugin.Log( e );
					if (headFolder != null)
					{
						// The watcher must be switched on again on every way out, or the head
						// folder would stop following the disk.
						headFolder.EnableFileWatcher = true;
					}
					return false;
				}

				if (headFolder != null)
				{
					headFolder.EnableFileWatcher = true;
				}

				// update the mappings that refer to the renamed folder
				if (docletsToModify != null)
				{
					foreach (GalleryMapping predecision in docletsToModify)
					{
						Assert.IsNotNull(predecision.ParentMappingFile, " ChangeLabelGalleryFolder : Execute()");

						// This test runs against the location before the move, because
						// galleryFolder.Location is only updated below.
						if (galleryFolder.Location.IsPrefixOf(predecision.Path))
						{
							// the predecision should refer to that folder and has to be changed
							// let's check which part of the predecision is affected
							IPath relativePath = predecision.Path.RelativeTo(galleryFolder.Location);

							// change the path of the predecision
							predecision.Path = newPath.Append(relativePath);

							// save the map file
							predecision.ParentMappingFile.Save();
						}
					}
				}

				// change the file name of the file
				galleryFolder.Location = newPath;
			}

			// add this transaction to the Command History
			return base.Execute();
		}

		/// <summary>
		/// Unexecutes the previously executed rename operation.
		/// </summary>
		/// <returns><b>True</b> is the operation was successfull; otherwise, <b>false</b>.</returns>
		public override bool Unexecute()
		{
			// do some undo
			if (galleryFolder != null)
			{
				if (!Directory.Exists(galleryFolder.Location.ToOSString()))
				{
					// the folder to rename was already removed
					// from the file system by an other process
					galleryFolder = null;
					return false;
				}
							
				// get the related model headfolder
				GalleryHeadFolder headFolder = GalleryHelpers.GetHeadFolder(galleryFolder);
				if (headFolder != null)
				{
					headFolder.EnableFileWatcher = false;
				}

				// create a new filename
				IPath newPath = galleryFolder.Location.RemoveLastSegments(1).Append(oldLabel);

				// rename the file
				try
				{
					Directory.Move(galleryFolder.Location.ToOSString(), newPath.ToOSString());
				}
				catch (Exception e)
				{
                    DocumentationPlugin.Log( e );
					if (headFolder != null)
					{
						headFolder.EnableFileWatcher = true;
					}
					return false;
				}

				if (headFolder != null)
				{
					headFolder.EnableFileWatcher = true;
				}
								
				// update the mappings that refer to the renamed folder
				if (docletsToModify != null)
				{
					foreach (GalleryMapping predecision in docletsToModify)
					{
						Assert.IsNotNull(predecision.ParentMappingFile, " ChangeLabelGalleryFolder : Unexecute()");

						if (galleryFolder.Location.IsPrefixOf(predecision.Path))
						{
							// the predecision should refer to that folder and has to be changed
							// let's check which part of the predecision is affected
							IPath relativePath = predecision.Path.RelativeTo(galleryFolder.Location);

							// change the path of the predecision
							predecision.Path = newPath.Append(relativePath);

							// save the map file
							predecision.ParentMappingFile.Save();
						}
					}
				}
				// change the file name of the file
				galleryFolder.Location = newPath;
			}

			// remove this transaction to the Command History
			return base.Unexecute();
		}

		/// <summary>
		/// Gets the element that is to modify.
		/// </summary>
		public override object TargetObject
		{
			get { return galleryFolder; }
		}
	}
}
