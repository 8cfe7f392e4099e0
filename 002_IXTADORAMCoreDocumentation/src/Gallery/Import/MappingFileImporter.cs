using System;
using IXTADOR.AM.Core.Runtime;
using System.Collections;

namespace IXTADOR.AM.Core.Documentation.Gallery.Import
{
  /// <summary>
  /// This class is responsible for importing a galleryMappingFile to a certain GalleryFolder
  /// It also takes a list of conflicting docletPaths. If there are errors while importing the class
  /// tries to ignore these files and then import with eventual errors.
  /// </summary>
  public class MappingFileImporter
  {
    private readonly GalleryFolder parentFolder;
    private readonly GalleryMappingFile mappingFile;
    private readonly string[] docletsToOverwrite;
    private readonly bool overwriteMappingFile;
    private readonly System.Collections.Hashtable pathMapping;
    /// <summary>
    /// pathMapping maps each source doclet OS path to its destination path. docletsToOverwrite
    /// lists destination paths that may be replaced.
    /// </summary>
    public MappingFileImporter(GalleryFolder parentFolder, GalleryMappingFile mappingFileToImport, bool overwriteMappingFile, 
      string[] docletsToOverwrite, System.Collections.Hashtable pathMapping)
    {
      this.parentFolder = parentFolder;
      this.mappingFile = mappingFileToImport;
      this.docletsToOverwrite = docletsToOverwrite;
      this.overwriteMappingFile = overwriteMappingFile; 
      this.pathMapping = pathMapping;
    }
    
    /// <summary>
    /// This method starts the import of the mapping file with the given data
    /// </summary>
    public void Import()
    {
      IPath destinationFolder = parentFolder.Location;
      string mappingFilePath = destinationFolder.Append(mappingFile.Location.LastSegment).ToOSString();

      try
      {
        bool replaceExisting = false;
        if (System.IO.File.Exists(mappingFilePath))
        {
          if (!overwriteMappingFile)
          {
            // An existing file with the same name is kept unless overwrite was asked for.
            return; // if we set overwrite to false then return - nothing happens
          }
          //else if we want to overwrite then remove the file at the given position once the doclets are copied
          else
          {
            replaceExisting = true;
          }
        }

        // now make a new mapping file with the name of the imported file and add it to the folder
        GalleryMappingFile newGalleryMappingFile = new GalleryMappingFile(parentFolder, mappingFilePath);

        // Null means no doclet may be overwritten, so File.Copy throws if a destination already
        // exists, and that doclet is left out.
        ArrayList docletPathsToOverwrite = null;
        if (docletsToOverwrite != null)
        {
          //create an arraylist from the doclet array so we easy can find out if we should overwrite or not
          docletPathsToOverwrite = new ArrayList(this.docletsToOverwrite);
        }

        //now loop throug the mapping file and get the mappings
        foreach (GalleryMapping mapping in mappingFile.Mappings)
        {
          // The match is made on the destination path taken from pathMapping, not on the source
          // path.
          try
          {
            if (docletPathsToOverwrite != null && docletPathsToOverwrite.Contains(pathMapping[mapping.Path.ToOSString()]))
              {
                System.IO.File.Copy(mapping.Path.ToOSString(), 
                  (string)pathMapping[mapping.Path.ToOSString()], true);
              } else if (!Array.Exists(newGalleryMappingFile.Mappings, done => done.Path.ToOSString() == (string)pathMapping[mapping.Path.ToOSString()]))
              {
                // a doclet that an earlier type of this file also uses is copied only once
                System.IO.File.Copy(mapping.Path.ToOSString(), 
                  (string)pathMapping[mapping.Path.ToOSString()], false);
              }
          }
          catch (Exception e)
          {
            // A doclet that can't be copied is left out; its type is still mapped to the new path.
            DocumentationPlugin.Log(e);
          }

          GalleryMapping newMapping = new GalleryMapping(mapping.Type, 
            new IXTADOR.AM.Core.Runtime.Path((string)pathMapping[mapping.Path.ToOSString()]));

          // now set the mapping in the new mappingFile
          newGalleryMappingFile.SetMapping(newMapping.Type, newMapping.Path);
        }
        if (replaceExisting)
        {
          // delete the existing file in the gallery that has the same name
          System.IO.File.Delete(mappingFilePath);
          // remove the exisitng gallerymappingfile in the galleryfolder 
          parentFolder.RemoveChild(parentFolder.FindDirectChildByLocation(mappingFilePath));
        }
        // now save the new mapping file
        newGalleryMappingFile.Save();

        // add the new mapping file to the gallery folder
        parentFolder.AddChild(newGalleryMappingFile);
      }
      catch (Exception e)
      {
        // Any other failure is only logged. The files copied up to that point stay, and the new
        // mapping file is neither saved nor added.
        DocumentationPlugin.Log(e);
      }
    }
  }
}
