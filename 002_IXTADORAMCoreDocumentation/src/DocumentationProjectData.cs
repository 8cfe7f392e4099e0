/*
 * A documentation element that refers to a gallery mapping file only by its id and to project
 * objects by XPath strings, and carries a flatten flag. Nothing is resolved when stored.
 * MappingFile looks the id up in the gallery's mapping files folder on each read. Objects
 * evaluates each path against the project of the file that owns the element's root. The setters
 * call OnModified only when the stored value really changes.
 */
using System;
using System.ComponentModel;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation
{
  public class DocumentationProjectData : DocumentationElement
  {
    /// <summary>
    /// Shared empty arrays stand for "no paths" and "no objects", so objectPaths is never null
    /// after construction.
    /// </summary>
    public static readonly string[] EmptyPaths = new string[] { };
    public static readonly object[] EmptyObjects = new object[] { };
    private string mappingFileId;
    private string[] objectPaths;
    private bool flattenHierarchy;

    public DocumentationProjectData ()
      : this (null, string.Empty, null, false)
    {
    }

    public DocumentationProjectData (DocumentationContainer parent, string name, 
      GalleryMappingFile mappingFile)
      : this (parent, name, mappingFile, false)
    {
    }

    public DocumentationProjectData (DocumentationContainer parent, string name, 
      GalleryMappingFile mappingFile, bool flattenHierarchy)
      : base (parent, name, null, false)
    {
      // Only the id is kept. The MappingFile getter returns whatever the gallery lookup gives for
      // this id at the time it is read.
      this.mappingFileId = mappingFile != null ? mappingFile.Id : null;
      this.objectPaths = EmptyPaths;
      this.flattenHierarchy = flattenHierarchy;
    }

    protected DocumentationProjectData (DocumentationProjectData source)
      : base (source)
    {
      this.mappingFileId = source.mappingFileId;
      // The clone shares the same paths array as the source. The setter replaces the array and
      // never writes into it.
      this.objectPaths = source.objectPaths;
      this.flattenHierarchy = source.flattenHierarchy;
    }

    public override DocumentationElement Clone ()
    {
      return new DocumentationProjectData (this);
    }

    [Browsable (false)]
    public GalleryMappingFile MappingFile
    {
      get
      {
        // Without a mapping files folder in the gallery there is nothing to look the id up in, so
        // the result is null.
        if (GalleryRoot.MappingFilesFolder == null) return null;
        return GalleryRoot.MappingFilesFolder.GetMappingFile (MappingFileId);
      }
      set { MappingFileId = (value != null) ? value.Id : null; }
    }

    public string MappingFileId
    {
      get { return mappingFileId; }
      set
      {
        if (mappingFileId != value)
        {
          mappingFileId = value;
          OnModified ();
        }
      }
    }

    [Browsable (false)]
    public string[] ObjectPaths
    {
      get { return objectPaths; }
      set
      {
        bool changed = false;

        // Null and an empty array are both stored as EmptyPaths. This counts as a change only if
        // paths were set before.
        if ((value == null) || (value.Length == 0))
        {
          changed = (this.objectPaths.Length > 0);
          this.objectPaths = EmptyPaths;
        }
        else
        {
          // The arrays are compared element by element with ordinal string equality. Example:
          // setting ["a","b"] over ["a","b"] changes nothing and raises no OnModified. When they
          // differ, the caller's own array is stored.
          bool same = (value.Length == this.objectPaths.Length);
          for (int i = 0, count = value.Length; same && i < count; i++)
          {
            if (!string.Equals (value[i], this.objectPaths[i]))
            {
              same = false;
            }
          }

          if (!same)
          {
            objectPaths = value;
            changed = true;
          }
        }

        if (changed)
        {
          OnModified ();
        }
      }
    }

    [Browsable (false)]
    public object[] Objects
    {
      get
      {
        if (objectPaths.Length == 0)
        {
          return EmptyObjects;
        }
        // The result always has one slot for each path. Without a project every slot stays null.
        object[] objs = new object[objectPaths.Length];

        IFile file = DocumentationFileManager.GetFile (this.Root);
        IProject project = file != null ? file.Project : null;
        if (project == null)
        {
          return objs;
        }

        for (int i = 0, count = objs.Length; i < count; i++)
        {
          objs[i] = project.EvaluateXPath (objectPaths[i]);
        }

        return objs;
      }
      set
      {
        string[] opaths = EmptyPaths;

        // Objects are turned back into XPath strings through the project. Without a project the
        // new array stays filled with nulls, and those nulls are stored as the paths.
        if (value != null && value.Length > 0)
        {
          opaths = new string[value.Length];

          IFile file = DocumentationFileManager.GetFile (this.Root);
          IProject project = file != null ? file.Project : null;
          if (project != null)
          {
            for (int i = 0, count = opaths.Length; i < count; i++)
            {
              opaths[i] = project.GetXPath (value[i]);
            }
          }
        }

        ObjectPaths = opaths;
      }
    }

    public bool FlattenHierarchy
    {
      get { return flattenHierarchy; }
      set
      {
        if (flattenHierarchy != value)
        {
          flattenHierarchy = value;
          OnModified ();
        }
      }
    }
  }
}
