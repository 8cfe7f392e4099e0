/*
 * Presents a plain path and file name as a workspace IFile that belongs to no project, folder or
 * workspace. URI joins the path and the name, while Name and FileExtension come from the name
 * alone. Persistable properties live in a holder that is created on the first write, so any read
 * before a write returns null.
 */
using System;
using System.IO;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Runtime.Preferences;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.GUI;
using IXTADOR.AM.GUI.Editors;


namespace IXTADOR.AM.SOXC.Editors
{
    public class SettingsFile : PropertiesPlatformObject, IFile
    {
        private string fname = "";
        private string fpath = "";
        private PersistablePropertiesHolderImpl persistableProperties = null;

        /// <summary>
        /// Neither argument is checked, so a null path or name reaches the System.IO.Path calls
        /// below, and Path.Combine throws on a null argument.
        /// </summary>
        public SettingsFile(string path, string filename)
        {
            fname = filename;
            fpath = path;
        }

        #region IFile members
        public string FileExtension
        {
            get
            {
                // The result includes the leading dot, so "a.b.txt" gives ".txt"; a name without
                // an extension gives an empty string.
                return System.IO.Path.GetExtension(fname);
            }
        }

        /// <summary>
        /// Parent folder, project, project path, workspace and parent all return null, so callers
        /// must handle a file that sits outside any project.
        /// </summary>
        public IFolder ParentFolder
        {
            get
            {
                return null;
            }
        }

        public IProject Project
        {
            get
            {
                return null;
            }
        }

        public IPath ProjectPath
        {
            get
            {
                return null;
            }
        }

        public ResourceFlags Flags
        {
            get
            {
                return 0;
            }
        }

        public string URI
        {
            get
            {
                // Path "C:\cfg" with name "sox.xml" gives "C:\cfg\sox.xml"; if the name is itself
                // rooted, Path.Combine returns the name and drops the path.
                return System.IO.Path.Combine(fpath, fname);
            }
        }
        public IWorkspace Workspace
        {
            get
            {
                return null;
            }
        }
        public string Name
        {
            get
            {
                // "sox.xml" gives "sox", which matches how the editor input names the same file.
                return System.IO.Path.GetFileNameWithoutExtension(fname);
            }
        }
        public IWorkspaceNode Parent
        {
            get
            {
                return null;
            }
        }

        public string GetPersistableProperty(string propertyName)
        {
            // Until the first SetPersistableProperty call there is no holder, so every property
            // reads as null.
            if (persistableProperties == null)
                return null;
            return persistableProperties.GetPersistableProperty(propertyName);
        }

        public void SetPersistableProperty(string propertyName, string value)
        {
            // The holder is created on the first write and reused afterwards, so later reads see
            // every value written before them.
            if (persistableProperties == null)
                persistableProperties = new PersistablePropertiesHolderImpl();
            persistableProperties.SetPersistableProperty(propertyName, value);
        }

        public event PropertyChangedHandler PropertyChanged;
        #endregion
    }
}
