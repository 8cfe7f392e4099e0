/*
 * An undoable command that creates a mapping file called `name` inside a gallery folder. Execute
 * copies the gallery's default mapping file to the new path when there is one. It then wraps the
 * path in a GalleryMappingFile, adds that to the folder and either reads the file or saves it.
 * Unexecute removes the child and deletes the file. Both steps turn off the head folder's file
 * watcher and turn it back on in a finally block. The mappingFile field is kept after an undo, so
 * a redo adds the same object again instead of creating a new one.
 */
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
  public class AddMappingFileTransaction : GalleryTransactionBase
  {
    private GalleryFolder parentFolder;
    private readonly string name;
    private GalleryMappingFile mappingFile;

    public AddMappingFileTransaction(string cmdName, GalleryFolder parentFolder,  string name)
      : base(cmdName)
    {
      this.parentFolder = parentFolder;
      this.name = name;
    }

    public override bool Execute()
    {
      if (this.parentFolder == null)
        return false;
      if (!System.IO.Directory.Exists(parentFolder.Location.ToOSString()))
      {
        // Once the folder is gone, the field is cleared and every later Execute or Unexecute
        // returns false at once.
        parentFolder = null;
        return false;
      }

      GalleryHeadFolder folder = GalleryHelpers.GetHeadFolder(parentFolder);
      if (folder != null) folder.EnableFileWatcher = false;
      try
      {
        var path = parentFolder.Location.Append(name);

        // Create a new mapping file
        if (mappingFile == null)
        {
          if (GalleryRoot.DefaultMappingFile != null)
          {
            try
            {
              // File.Copy is called without overwrite. If a file already exists at the path, the
              // exception is logged and false is returned; the finally block still turns the
              // watcher back on.
              System.IO.File.Copy(GalleryRoot.DefaultMappingFile.Location.ToOSString(), path.ToOSString());
            }
            catch (System.Exception e)
            {
              DocumentationPlugin.Log(e);
              return false;
            }
          }
          
          mappingFile = new GalleryMappingFile(parentFolder, path);
        }

        // Now add the new mapping file to the tree
        parentFolder.AddChild(mappingFile);

        // After a copy, Read loads the default contents. On a redo after an undo, the file was
        // deleted, so Save writes it again.
        if (System.IO.File.Exists(path.ToOSString()))
          mappingFile.Read();
        else 
          mappingFile.Save();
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
      // The base step runs only when everything above succeeded.
      return base.Execute();
    }

    public override bool Unexecute()
    {
      if (parentFolder == null || mappingFile == null)
        return false;

      if (!System.IO.Directory.Exists(parentFolder.Location.ToOSString()))
      {
        parentFolder = null;
        return false;
      }

      if (!System.IO.File.Exists(mappingFile.Location.ToOSString()))
      {
        // If the file is missing, the object is forgotten, so the next Execute builds a new one.
        mappingFile = null;
        return false;
      }

      GalleryHeadFolder folder = GalleryHelpers.GetHeadFolder(parentFolder);
      if (folder != null) folder.EnableFileWatcher = false;
      try
      {
        // The child is removed from the tree before the file is deleted. If Delete throws, it is
        // left removed and false is returned.
        parentFolder.RemoveChild(mappingFile);
        System.IO.File.Delete(mappingFile.Location.ToOSString());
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

      return base.Unexecute();
    }
    
    public override object TargetObject
    {
      get { return mappingFile; }
    }
  }
}
