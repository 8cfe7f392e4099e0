/*
 * Supplies values for properties with the "System" prefix in documentation. GetValue first asks
 * the base manager. For System names it then answers the project name and description from the
 * project, the file name from the file, and the file version from version control or the
 * documentation root. Any other name is read from the root's persistent properties. GetRoot finds
 * the documentation root from the source object or the context dictionary. GetFile falls back on
 * GetRoot when the base manager finds no file.
 */
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using System.Collections.Generic;
using System;
using IXTADOR.AM.Core.Resources.Properties;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation
{
  public class SystemPropertiesPrefixManager : PropertiesPrefixManager
  {
    /// <summary>
    /// Prefixes returns this list, which holds only "System".
    /// </summary>
    public static readonly string[] AllPrefixes = { "System" };
    public const string SystemPrefix = "System";
    

    // for document templates
    public const string ContextRoot = "Root";
    public const string ContextTemplate = "Template";
    public const string ContextSelectedElements = "SelectedElements";

    // for system properties
    public const string PropNameProjectName = "ProjectName";
    public const string PropNameProjectDescription = "ProjectDescription";
    public const string PropNameFileName = "FileName";
    public const string PropNameFileVersion = "FileVersion";

    // full names
    public const string PropFullNamePrefix = "System.*.";
    public const string PropFullNameProjectName = "System.*.ProjectName";
    public const string PropFullNameProjectDescription = "System.*.ProjectDescription";
    public const string PropFullNameFileName = "System.*.FileName";
    public const string PropFullNameFileVersion = "System.*.FileVersion";

    // these are defined in the VM plugin, but we need them here as well in order not to introduce dependencies
    public const string PropFullNameCvsVersion = "VersionControl.*.Version";

    /// <summary>
    /// The lookups run in a fixed order: the source as a root, then context "Root", then a file
    /// from the source or context "File" mapped to its root, then the Root of a source element.
    /// Example: a DocumentationSection with no context falls through to its Root. The result is
    /// null when nothing matches.
    /// </summary>
    public virtual DocumentationRoot GetRoot(Dictionary<string, object> context, object source)
    {
      DocumentationRoot docRoot = source as DocumentationRoot;
      if (docRoot == null && context != null && context.ContainsKey(ContextRoot))
        docRoot = context[ContextRoot] as DocumentationRoot;
      if (docRoot != null) return docRoot;

      IFile file = source as IFile;
      if (file == null && context != null && context.ContainsKey("File"))
        file = context["File"] as IFile;

      docRoot = file != null ? DocumentationFileManager.GetRoot(file) : null;
      if (docRoot != null) return docRoot;

      DocumentationElement docElem = source as DocumentationElement;
      if (docElem != null)
        docRoot = docElem.Root;

      return docRoot;
    }

    public override IFile GetFile(Dictionary<string, object> context, object source)
    {
      IFile file = base.GetFile(context, source);
      if (file != null)  return file;

      DocumentationRoot root = GetRoot(context, source);
      file = (root != null) ? DocumentationFileManager.GetFile(root) : null;
      return file;
    }
    
    public override string[] Prefixes
    {
      get { return AllPrefixes; }
    }

    public override object GetValue(Dictionary<string, object> context, string propertyName, object source)
    {
      // A value from the base manager wins, even for System names.
      object val = base.GetValue(context, propertyName, source);

      if (val != null)
      {
        return val;
      }

      string prefix = GetPropertyPrefix(propertyName);
      string pureName = GetPropertyName(propertyName);

      // For any other prefix this manager gives null.
      if (prefix != SystemPrefix)
      {
        return null;
      }

      if (pureName == PropNameProjectName)
      {
        var project = GetProject(context, source);
        if (project == null) return null;
        return project.Name;
      }

      if (pureName == PropNameProjectDescription)
      {
        var project = GetProject(context, source);
        if (project == null) return null;
        return project.GetPersistentProperty(PropNameProjectDescription);
      }
      
      if (pureName == PropNameFileName)
      {
        var file = GetFile(context, source);
        if (file == null) return null;
        return file.Name;
      }

      if (pureName == PropNameFileVersion)
      {
        IFile file = GetFile(context, source);
        // The version-control value is asked from the global PropertiesManager. The file is used
        // when one is found, otherwise the original source. Only if that gives null is the root's
        // persistent "Version" used.
        object cvsVersion =  PropertiesManager.Instance.GetValue(context, PropFullNameCvsVersion, file ?? source);
        if (cvsVersion == null)
        {
          // take the version stored in the doc file
          var docRoot = GetRoot(context, source);
          cvsVersion = (docRoot != null) ? docRoot.GetPersistentProperty("Version") : null;
        }
        return cvsVersion;
      }
     
      var root = GetRoot(context, source);
      // Every remaining name needs a root; without one the result is null.
      if (root == null) return null;

      if (pureName == "DateCreated" || pureName == "DateLastSaved")
      {
        object date = root.GetPersistentProperty(pureName);
        
        // the value of the property is a string and we try to convert it to a date
        if (date is string)
        {
          try
          {
            // The string is parsed with the current culture. A string that can't be parsed is
            // returned unchanged, and a value that is not a string is returned as it is.
            date = DateTime.Parse(((string)date));
          }
          catch { }
        }
        
        return date;
      }

      // Any other name, for example "Author", is read straight from the root's persistent
      // properties.
      return root.GetPersistentProperty(pureName);
    }
  }
}
