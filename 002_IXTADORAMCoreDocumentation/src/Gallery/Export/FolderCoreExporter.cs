/*
 * Exports one folder by making a single GalleryHelpers.FolderXCopy.XCopy call. The call gets the
 * source and destination, the folder to leave out, the read-only flag and the shared context
 * dictionary. Export turns any exception from that copy into a logged false.
 */
using System;
using IXTADOR.AM.Core.Runtime;
using System.Collections.Generic;

namespace IXTADOR.AM.Core.Documentation.Gallery.Export
{
  /// <summary>
  /// This class is responsible for exporting a folder, including its subfolders and .mapping files. 
  /// </summary>
  public class FolderCoreExporter
  {
    /// <summary>
    /// Key names for entries in the context dictionary. This class only passes the dictionary on.
    /// </summary>
    public const string FilesToOverwriteContext = "FilesToOverwrite";
    public const string MappingPathsContext = "MappingPaths";

    private readonly string destination;
    private readonly string sourceFolder;
    private readonly string exceptFolder;
    private readonly bool removeReadOnly;
    /// <summary>
    /// The dictionary is held by reference, so whatever XCopy puts into it can be seen by the
    /// caller.
    /// </summary>
    private readonly Dictionary<string, object> context;

    public FolderCoreExporter(string sourceFolder, string destination, 
      string exceptFolder, bool removeReadOnly, Dictionary<string, object> context)
    {
      this.destination = destination;
      this.sourceFolder = sourceFolder;
      this.exceptFolder = exceptFolder;
      this.removeReadOnly = removeReadOnly;
      this.context = context;
    }

    public bool Export()
    {
      try
      {
        GalleryHelpers.FolderXCopy.XCopy(sourceFolder, destination, exceptFolder, removeReadOnly, context); 
      }
      catch (Exception e)
      {
        DocumentationPlugin.Log(e);
        return false;
      }
      return true;
    }
  }
}
