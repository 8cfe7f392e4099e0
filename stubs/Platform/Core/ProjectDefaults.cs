// Stand-in for the workbench host: the default file of a project for one file suffix, kept as a
// persistent property of the project.
using System;

namespace IXTADOR.AM.Core.Resources.Workspace
{
    public class ProjectDefaultFileChangedArgs : EventArgs
    {
        public ProjectDefaultFileChangedArgs(IProject project) { Project = project; }
        public IProject Project { get; private set; }
    }

    public delegate void ProjectDefaultFileChangedHandler(object sender, ProjectDefaultFileChangedArgs args);

    public class ProjectDefaultFileManager
    {
        private readonly string suffix;

        public ProjectDefaultFileManager(string suffix) { this.suffix = suffix; }

        public event ProjectDefaultFileChangedHandler Changed;

        private string PropertyName { get { return "DefaultFile" + suffix; } }

        public IFile GetDefault(IProject project)
        {
            string path = project == null ? null : project.GetPersistentProperty(PropertyName) as string;
            return string.IsNullOrEmpty(path) ? null : project.FindFile(new Runtime.Path(path));
        }

        public void SetDefault(IProject project, IFile file) { SetDefault(project, file == null ? null : file.ProjectPath.ToString()); }

        /// <summary>Sets the default by its project-relative path; null clears it.</summary>
        public void SetDefault(IProject project, string projectPath)
        {
            project.SetPersistentProperty(PropertyName, projectPath);
            if (Changed != null)
                Changed(this, new ProjectDefaultFileChangedArgs(project));
        }
    }
}
