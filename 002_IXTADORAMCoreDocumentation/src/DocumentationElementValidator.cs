/*
 * Checks a documentation element tree and returns one IStatus for it. The public Validate entry
 * first picks the specific overload by the element's runtime type. Roots and sections go through
 * ValidateContainer, which calls that entry for each child, so the whole tree is walked depth
 * first. Links must point to an existing file. Project data must name a mapping file that the
 * gallery can find; each doclet file it maps and each exported object path is checked too.
 * Problems are gathered in a MultiStatus, and a lone problem is returned as itself. GetPath builds
 * the element's location text used in every message.
 */
using IXTADOR.AM.Core.Resources.Properties;
using System.Collections.Generic;
using System.IO;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation
{
  public class DocumentationElementValidator
  {

    public static IStatus Validate(DocumentationElement documentationElement)
    {
      if (documentationElement == null)
      {
        return Status.CreateError(DocumentationPlugin.Message.GetString("Validator.NullDocumentationElement"));
      }

      // Each `as` expression has the static type of the specific class, so the call binds to that
      // overload and does not come back here.
      if(documentationElement is DocumentationRoot)
      {
        return Validate(documentationElement as DocumentationRoot);
      }

      if (documentationElement is DocumentationSection)
      {
        return Validate(documentationElement as DocumentationSection);
      }

      if (documentationElement is DocumentationLink)
      {
        return Validate(documentationElement as DocumentationLink);
      }

      if (documentationElement is DocumentationProjectData)
      {
        return Validate(documentationElement as DocumentationProjectData);
      }

      // An element of any other type is not an error; it gives a warning that names the element
      // and its path.
      return Status.CreateWarning(
        DocumentationPlugin.Message.Format("Validator.DocumentationElementNotRecognized", 
        documentationElement.Name, GetPath(documentationElement) ?? string.Empty)
        );
    }

    public static IStatus Validate(DocumentationLink documentationLink)
    {
      if (documentationLink == null)
      {
        return Status.CreateError(DocumentationPlugin.Message.GetString("Validator.NullDocumentationLink"));
      }

      bool fileExists = false;
      // Any exception while building or checking the path is treated the same as a missing file.
      try
      {
        fileExists = File.Exists(documentationLink.Path.ToOSString());
      }
      catch (System.Exception)
      {
        fileExists = false;
      }

      if (!fileExists)
      {
        return Status.CreateError(
          DocumentationPlugin.Message.Format("Validator.DocumentationLinkFileNotFound", 
              documentationLink.Name, GetPath(documentationLink) ?? string.Empty, documentationLink.Path.ToOSString())
          );
      }
      return Status.OK;
    }

    public static IStatus Validate(DocumentationSection section)
    {
      return ValidateContainer(section);
    }

    public static IStatus Validate(DocumentationProjectData projectData)
    {
      if (projectData == null)
      {
        return Status.CreateError(DocumentationPlugin.Message.GetString("Validator.NullProjectData"));
      }
      //validate mapping file
      string path = GetPath(projectData) ?? string.Empty;

      // The checks return early. A missing id is an error, and an id the gallery can't resolve is
      // a separate error. The doclet and object checks run only once the mapping file is found.
      if (projectData.MappingFileId == null)
      {
        return Status.CreateError(
          DocumentationPlugin.Message.Format("Validator.ProjectDataNoMappingFileId", projectData.Name, path)
          );
      }

      var mappingFile = projectData.MappingFile;

      if (mappingFile == null)
      {
        return Status.CreateError(
          DocumentationPlugin.Message.Format("Validator.ProjectDataMappingFileNotInGallery", 
              projectData.Name, path, projectData.MappingFileId)
          );
      }

      // Everything found from here on is only a warning, one for each missing doclet or unresolved
      // object path.
      MultiStatus multiStatus = new MultiStatus("IXTADOR.AM.Core.Documentation", 0, string.Empty, null);
      var mappings = mappingFile.Mappings;

      for (int i = 0, count = mappings.Length; i < count; i++)
      {
        bool fileExists = false;
        try
        {
          fileExists = File.Exists(mappings[i].Path.ToOSString());
        }
        catch (System.Exception)
        {
          fileExists = false;
        }

        if (!fileExists)
        {
          multiStatus.Merge(Status.CreateWarning(
            DocumentationPlugin.Message.Format("Validator.DocletNotFound", projectData.Name, path, 
                mappings[i].Type, mappingFile.Id, mappings[i].Path.ToOSString()))
            );
        }
      }

      // Check if objects are valid
      var rootDoc = projectData.Root;
      // The object check needs the project of the file that owns this element's root. Without a
      // root, file or project it is skipped without a message.
      var galleryFile = rootDoc != null ? DocumentationFileManager.GetFile(projectData.Root) : null;
      var project = galleryFile != null ? galleryFile.Project : null;
      if (project != null)
      {
        foreach (var objectPath in projectData.ObjectPaths)
        {
          // A path is reported only when both lookups fail: first as an XPath in the project, then
          // through ObjectPathManager.
          var obj = project.EvaluateXPath(objectPath);

          if (obj == null)
          {
            obj = ObjectPathManager.GetTarget(new Runtime.Path(objectPath), project);
          }
          if (obj == null)
          {
            multiStatus.Merge (Status.CreateWarning (
              DocumentationPlugin.Message.Format ("Validator.ProjectData.NonExistingExportObject", projectData.Name, path, 
                  objectPath))
              );
          }
        }
      }

      // When exactly one warning was collected, it is returned on its own rather than wrapped. Two
      // or more come back as the MultiStatus.
      if (!multiStatus.IsOK)
      {
        return multiStatus.Children.Length == 1 ? multiStatus.Children[0] : multiStatus;
      }
      
      return Status.OK;
    }

    public static IStatus Validate(DocumentationRoot documentationRoot)
    {
      return ValidateContainer(documentationRoot);
    }

    /// <summary>
    /// Children whose status is OK are dropped. A container with no problems gives Status.OK, and
    /// one with a single failing child returns that child's status directly.
    /// </summary>
    private static IStatus ValidateContainer(DocumentationContainer container)
    {
      if (container == null)
      {
        return Status.CreateError(DocumentationPlugin.Message.GetString("Validator.NullDocumentationContainer"));
      }

      MultiStatus multiStatus = new MultiStatus("IXTADOR.AM.Core.Documentation", 0, string.Empty, null);
      for (int i = 0, count = container.Children.Length; i < count; i++)
      {
        IStatus status = Validate(container.Children[i]);
        if (!status.IsOK)
        {
          multiStatus.Merge(status);
        }
      }

      if (!multiStatus.IsOK)
      {
        return multiStatus.Children.Length == 1 ? multiStatus.Children[0] : multiStatus;
      }

      return Status.OK;
    }

    /// <summary>
    /// Null gives an empty string.
    /// </summary>
    internal static string GetPath(DocumentationElement documentationElement)
    {
      if (documentationElement == null)
      {
        return string.Empty;
      }

      IPath path = Runtime.Path.Empty;
      List<string> pathItems = new List<string>();
      DocumentationElement iter = documentationElement;

      // Names are collected while walking up the parents and inserted at the front. The loop stops
      // at the element that has no parent, so the root's own name is never included. Example: root
      // R > section S > link L gives "S" then "L", which is joined with the OS separator.
      while (iter.Parent != null)
      {
        pathItems.Insert(0, iter.Name);
        iter = iter.Parent;
      }

      foreach (string pathItem in pathItems)
      {
        path = path.Append(pathItem);
      }

      return path.ToOSString();
    }


  }
}
