/*
 * An undoable rename of a gallery file within its folder. Execute moves the file to newLabel plus
 * its current extension, then points any given mappings at the new path and saves their mapping
 * files. Only after that is galleryFile.Location updated. Unexecute does the same with oldLabel,
 * which is captured when the command is built. The head folder's file watcher is off only around
 * the move.
 */
using System;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
  public class ChangeLabelGalleryFileTransaction : GalleryTransactionBase
  {
    private readonly string newLabel;
    private readonly string oldLabel;
    private GalleryFile galleryFile;
    private readonly GalleryMapping[] docletsToModify;

    public ChangeLabelGalleryFileTransaction(string cmdName, GalleryFile galleryFile, string newLabel)
      : base(cmdName)
    {
      this.galleryFile = galleryFile;
      // galleryFile must not be null here, because its Label is read at once.
      this.oldLabel = galleryFile.Label;
      this.newLabel = newLabel;
    }

    public ChangeLabelGalleryFileTransaction(string cmdName, GalleryFile galleryFile, string newLabel, GalleryMapping[] docletsToModify)
      : this(cmdName, galleryFile, newLabel)
    {
      // Mappings that should follow the file. Each one needs a ParentMappingFile, since that file
      // is saved after the path changes.
      this.docletsToModify = docletsToModify;
    }

    public override bool Execute()
    {
      if (galleryFile != null)
      {
        if (!System.IO.File.Exists(galleryFile.Location.ToOSString()))
        {
          // some other process deleted the file or moved it to some other folder
          galleryFile = null;
          // With the field cleared, a later Execute skips the whole body and only calls
          // base.Execute.
          return false;
        }

        GalleryHeadFolder folder = GalleryHelpers.GetHeadFolder(galleryFile);
        if (folder != null) folder.EnableFileWatcher = false;
        string extension = galleryFile.Location.FileExtension;
        // The last segment is dropped, the label is appended and the old extension is added back.
        // Example: C:/g/a.doc with label "b" becomes C:/g/b.doc.
        IPath newLocationWithExtension = galleryFile.Location.RemoveLastSegments(1).Append(newLabel).AddFileExtension(extension);
        try
        {
          // If the move fails, for example because the target already exists, nothing else is
          // changed and false is returned.
          System.IO.File.Move(galleryFile.Location.ToOSString(), newLocationWithExtension.ToOSString());
        }
        catch (System.Exception e)
        {
          DocumentationPlugin.Log(e);
          return false;
        }
        finally
        {
          if (folder != null)
            folder.EnableFileWatcher = true;
        }

        if (docletsToModify != null)
        {
          foreach (var galleryMapping in docletsToModify)
          {
            Util.Assert.IsNotNull(galleryMapping.ParentMappingFile, " ChangeLabelGalleryFile : Execute()");
            // Every listed mapping gets the same new path. Each one triggers a save, so a mapping
            // file that holds several of them is saved several times.
            galleryMapping.Path = newLocationWithExtension;
            galleryMapping.ParentMappingFile.Save();
          }
        }

        // Location is updated last, so it matches the disk only after a move that succeeded.
        galleryFile.Location = newLocationWithExtension;
      }

      return base.Execute();
    }

    public override bool Unexecute()
    {
      if (galleryFile != null)
      {
        if (!System.IO.File.Exists(galleryFile.Location.ToOSString()))
        {
          // some other process deleted the file or moved it to some other folder
          galleryFile = null;
          return false;
        }

        GalleryHeadFolder folder = GalleryHelpers.GetHeadFolder(galleryFile);
        if (folder != null) folder.EnableFileWatcher = false;
        string extension = galleryFile.Location.FileExtension;
        // The old label is combined with the extension of the current location.
        IPath newLocationWithExtension = galleryFile.Location.RemoveLastSegments(1).Append(oldLabel).AddFileExtension(extension);
        try
        {
          System.IO.File.Move(galleryFile.Location.ToOSString(), newLocationWithExtension.ToOSString());
        }
        catch (System.Exception e)
        {
          DocumentationPlugin.Log(e);
          return false;
        }
        finally
        {
          if (folder != null)
            folder.EnableFileWatcher = true;
        }

        if (docletsToModify != null)
        {
          foreach (var galleryMapping in docletsToModify)
          {
            Util.Assert.IsNotNull(galleryMapping.ParentMappingFile, " ChangeLabelGalleryFile : Unexecute()");
            // The mappings are set to the old-label path, whatever each path was before Execute.
            galleryMapping.Path = newLocationWithExtension;
            galleryMapping.ParentMappingFile.Save();
          }
        }

        galleryFile.Location = newLocationWithExtension;
      }

      return base.Unexecute();
    }

    public override object TargetObject
    {
      get { return galleryFile; }
    }
  }
}
