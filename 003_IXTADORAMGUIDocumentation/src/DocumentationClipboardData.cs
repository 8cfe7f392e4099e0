/*
 * Stores a documentation element for the clipboard as three strings instead of the element itself:
 * the project URI, the file's path relative to the project root folder, and the element id.
 * SetObject captures these strings from the element's root and file. GetObject looks them up in
 * the workspace again and returns the element, or null if any step fails. The cut flag is set at
 * construction and is only read back through IsCut.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Forms;
using TXTextControl;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Views;

using Path=IXTADOR.AM.Core.Runtime.Path;

#endregion

namespace IXTADOR.AM.GUI.Documentation
{
	[Serializable]
	public class DocumentationClipboardData
	{
		#region Data members

		/// <summary>
		/// Clipboard format name, taken from the class's full type name.
		/// </summary>
		public static readonly String FormatName =
			typeof(DocumentationClipboardData).FullName;

		protected bool cut;
		protected String projectPath;
		protected String relativeFilePath;
		protected String elementId;

		#endregion

		#region Constructors

		public DocumentationClipboardData( DocumentationElement element ) : this( element, false )
		{ }

		public DocumentationClipboardData( DocumentationElement element, bool cut )
		{
			// The fields start null, so an element with no file or project leaves the object empty
			// and GetObject returns null.
			this.cut = cut;
			this.projectPath = null;
			this.relativeFilePath = null;
			this.elementId = null;
			this.SetObject( element );
		}

		#endregion

		#region Public interface

		public void SetObject( DocumentationElement element )
		{
			// On this return and the one below, fields set by an earlier call are kept, not
			// cleared.
			if( element == null )
			{ return; }

			DocumentationRoot root = element.Root;
			IFile file = DocumentationFileManager.GetFile( root );
			// A null file gives a null project, so both cases stop at the next check.
			IProject project = ( file != null ) ? file.Project : null;

			if( project == null )
			{ return; }

			this.projectPath = project.URI;
			// The path is stored relative to the project root because GetObject resolves it
			// through project.FindFile.
			this.relativeFilePath = new Path( file.URI ).RelativeTo(
				new Path( project.RootFolder.URI ) ).ToOSString();
			this.elementId = element.Id;
		}

		public DocumentationElement GetObject()
		{
			// If any key is missing there is nothing to look up.
			if( projectPath == null || relativeFilePath == null || elementId == null )
			{ return null; }

			IProject project = ResourcesPlugin.Workspace.FindProject( projectPath );
			// A project that can no longer be found yields a null file instead of an exception.
			IFile file = ( project != null ) ? project.FindFile( relativeFilePath ) : null;
			DocumentationRoot root = DocumentationFileManager.GetRoot( file );

			if( root == null )
			{ return null; }

			return root.GetChildById( elementId );
		}

		#endregion

		#region Public properties

		public bool IsCut
		{
			get{ return cut; }
		}

		#endregion
	}
}
