using System;
using System.Text.RegularExpressions;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;

namespace IXTADOR.AM.Core.Documentation
{
	/// <summary>
	/// The structured-file manager of "*.documentation" files. The documentation root and its
	/// workspace file are linked both ways through session properties: the file holds its root,
	/// and the root holds its file.
	/// </summary>
	public class DocumentationFileManager : StructuredFileManager
	{
		public const string XPathFromObjectFormat = "//[@Id='{0}']";
		public static readonly Regex ObjectFromXPathRegex = new Regex(@"^//\[@Id='(?<id>.*?)']$");
		public static string FileSessionProperty = "DocumentationFileManager.Root";
		public static string RootSessionProperty = "DocumentationFileManager.File";

		private static DocumentationFileManager instance;

		/// <summary>
		/// The first manager built, by the host or on first use. The links live on the file and
		/// the root, so any two instances see the same state.
		/// </summary>
		public static DocumentationFileManager Instance
		{
			get { return instance ?? new DocumentationFileManager(); }
		}

		public DocumentationFileManager()
		{
			if (instance == null)
				instance = this;
		}

		#region Links between file and root

		/// <summary>
		/// Returns null for a null root, or for a root that is not open in any file.
		/// </summary>
		public static IFile GetFile(DocumentationRoot root)
		{
			return root != null ? root.GetSessionProperty(RootSessionProperty) as IFile : null;
		}

		/// <summary>
		/// Returns null when the file is null or not open. This method never opens the file.
		/// </summary>
		public static DocumentationRoot GetRoot(IFile file)
		{
			ISessionPropertiesHolder holder = file as ISessionPropertiesHolder;
			return holder != null ? holder.GetSessionProperty(FileSessionProperty) as DocumentationRoot : null;
		}

		private static void SetFile(DocumentationRoot root, IFile file)
		{
			if (root != null)
				root.SetSessionProperty(RootSessionProperty, file);
		}

		private static void SetRoot(IFile file, DocumentationRoot root)
		{
			ISessionPropertiesHolder holder = file as ISessionPropertiesHolder;
			if (holder != null)
				holder.SetSessionProperty(FileSessionProperty, root);
		}

		#endregion

		#region Texts for error reports

		/// <summary>
		/// The names of the element and its ancestors below the root, e.g. "Section A/Sub B".
		/// </summary>
		public static string GetDocumentationElementPath(DocumentationElement element)
		{
			return DocumentationElementValidator.GetPath(element);
		}

		/// <summary>
		/// The path of a project object ("folder/model.ext?ID" for a diagram object), relative to
		/// the workspace when it lies inside it; objects without a path give their text.
		/// </summary>
		public static string GetProjectObjectPath(object target)
		{
			IPath path = ObjectPathManager.GetTargetPath(target);
			if (path == null)
				return target != null ? target.ToString() : string.Empty;

			IPath workspacePath = new Path(ResourcesPlugin.Workspace.URI);
			return (workspacePath.IsPrefixOf(path) ? path.RelativeTo(workspacePath) : path).ToOSString();
		}

		#endregion

		#region StructuredFileManager

		public override bool IsOpen(IFile file)
		{
			return GetRoot(file) != null;
		}

		/// <summary>
		/// Reads the file into a new root, replacing the root of an open file. The links are set
		/// before reading, because the reader asks the root for its file to resolve "project:"
		/// paths. Read problems are logged by the reader and leave the root partly filled.
		/// </summary>
		public override void Open(IFile file, IProgressMonitor monitor)
		{
			monitor = ProgressMonitor.MonitorFor(monitor);
			using (ProgressMonitor.Task(monitor, file.Name, 100))
			{
				if (IsOpen(file))
					Close(file, ProgressMonitor.SubMonitorFor(monitor, 10));

				DocumentationRoot root = new DocumentationRoot();
				OnBeforeOpen(file);
				SetFile(root, file);
				SetRoot(file, root);
				new DocumentationFileReader(root).Read(file.URI, ProgressMonitor.SubMonitorFor(monitor, 90));
				// Reading fills the root through its own change events, which marks it dirty.
				root.Dirty = false;
				OnAfterOpen(file);
			}
		}

		/// <summary>
		/// Does nothing when the file is not open; otherwise both links are cleared.
		/// </summary>
		public override void Close(IFile file, IProgressMonitor monitor)
		{
			DocumentationRoot root = GetRoot(file);
			if (root == null)
				return;

			OnBeforeClose(file);
			SetFile(root, null);
			SetRoot(file, null);
			OnAfterClose(file);
		}

		/// <summary>
		/// Writes the open root back to its file and marks it clean unless the save was cancelled.
		/// The writer logs its problems instead of throwing them.
		/// </summary>
		public override void Save(IFile file, IProgressMonitor monitor)
		{
			DocumentationRoot root = GetRoot(file);
			if (root == null)
				return;

			new DocumentationFileWriter(root).Write(file.URI, monitor);
			if (monitor == null || !monitor.IsCancelled)
				root.Dirty = false;
		}

		/// <summary>
		/// Elements of the open root are addressed by Id; other objects, and files that are not
		/// open, give null.
		/// </summary>
		public override string GetXPathFromObject(IFile file, object target)
		{
			DocumentationElement element = target as DocumentationElement;
			DocumentationRoot root = GetRoot(file);
			if (element == null || root == null || element.Root != root)
				return null;
			return string.Format(XPathFromObjectFormat, element.Id);
		}

		/// <summary>
		/// A path that does not have the Id form gives null without loading; a matching path opens
		/// the file on demand.
		/// </summary>
		public override object GetObjectFromXPath(IFile file, string xpath)
		{
			Match match = xpath != null ? ObjectFromXPathRegex.Match(xpath) : Match.Empty;
			if (!match.Success)
				return null;
			if (!IsOpen(file))
				Open(file, ProgressMonitor.Associated(file));

			DocumentationRoot root = GetRoot(file);
			return root != null ? root.GetChildById(match.Groups["id"].Value) : null;
		}

		/// <summary>
		/// The navigator shows the top elements of the open root under the file.
		/// </summary>
		public override object[] GetElements(IFile file)
		{
			DocumentationRoot root = GetRoot(file);
			return root != null ? root.Children : EmptyElements;
		}

		#endregion
	}
}
