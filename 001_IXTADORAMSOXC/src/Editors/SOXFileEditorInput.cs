using System;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.Core.Resources.Workspace;

namespace IXTADOR.AM.SOXC.Editors
{
	/// <summary>
	/// Provide an EditorInput for the SettingsFile if anyone wants to edit it. 
	/// </summary>
	public class SOXFileEditorInput : FileEditorInput
	{
        public SOXFileEditorInput(IFile file)
            : base(file)
        { }

        /// <summary>
        /// Hashes the URI, which Equals matches on.
        /// </summary>
        public override int GetHashCode()
        {
            return File.URI.GetHashCode();
        }

        /// <summary>
        /// Returns whether the input is equivalent.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any file editor input with the same URI counts as equal, whatever its concrete type.
            IFile thisFile = File;
            if (obj is FileEditorInput)
            {
                IFile objFile = ((FileEditorInput)obj).File;
                if (thisFile.URI == objFile.URI)
                    return true;
            }
            return base.Equals(obj);
        }

        public override string Name
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(File.URI);
            }
        }

        public override ImageDescriptor Icon
        {
            get
            {
                return ImageDescriptor.FromXmlAttribute(null, "ireg:IXTADOR.AM.GUI.Images.StandardIcons/Property");
            }
        }
	}
}
