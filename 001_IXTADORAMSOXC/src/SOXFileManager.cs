/*
 * Keeps each opened file's parsed object model in workspace session properties and links the two
 * both ways: the root is stored on the file under FileSessionProperty, and the file on the root
 * under RootSessionProperty. Open calls the subclass's DoOpen, closes any earlier root and then
 * stores the new one. Close clears both links, and a file counts as open exactly while its root
 * property is set. Objects are addressed by the XPath form //[@Id='x'], resolved through DoGetId
 * and DoGetObject. Each instance also reopens its open files when their session properties change.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Resources.StructuredFile;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.SOXC.RiskControl;

namespace IXTADOR.AM.SOXC
{
	public class SOXFileManager : StructuredFileManager
	{
		public static readonly Regex ObjectFromXPathRegex
			= new Regex(@"^//\[@Id='(?<id>.*?)']$");
		public static string FileSessionProperty = "SoxFileManager.Root";
		public static string RootSessionProperty = "SoxFileManager.File";
		public const string XPathFromObjectFormat = "//[@Id='{0}']";
		protected string fileExtension;
		private bool storingRoot;

		public SOXFileManager(string fileExtension)
		{
			this.fileExtension = fileExtension;
			// Each instance subscribes when it is constructed; the handler keeps only files with
			// this instance's extension.
			ResourcesPlugin.Workspace.ResourceChange +=
				new WorkspaceEventHandler(Workspace_ResourceChange);
		}

		/// <summary>
		/// Reopens an already open file of this manager's extension whenever any of its session
		/// properties changes, other than the root being stored by Open. Unopened files and other
		/// extensions are ignored.
		/// </summary>
		protected virtual void Workspace_ResourceChange(IWorkspace sender, WorkspaceEventArgs args)
		{
			// storingRoot suppresses the change raised by Open's own SetRoot, which would
			// otherwise start another Open for each root it stores.
			if (args.Flags != WorkspaceChangeFlags.SessionPropertyChanged || storingRoot)
				return;
			IFile file = args.Resource as IFile;
			// Once Close has run, GetRoot returns null, so a change raised by clearing the root
			// does not reopen the file.
			object root = file is IFile ? GetRoot(file) : null;
			if (root != null && fileExtension == file.FileExtension)
				Open(file, ProgressMonitor.Associated(file));
		}


		public static IFile GetFile(object root)
		{
			return root is ISessionPropertiesHolder ?
			       ((ISessionPropertiesHolder) root).GetSessionProperty(RootSessionProperty) as IFile :
			       null;
		}

		public static void SetFile(object root, IFile file)
		{
			if (root is ISessionPropertiesHolder)
				((ISessionPropertiesHolder) root).SetSessionProperty(RootSessionProperty, file);
			System.Diagnostics.Debug.WriteLine(string.Format("SetFile - to {0}null", (file != null ? "not " : "")));
		}

		/// <summary>
		/// The cast throws if the file does not implement ISessionPropertiesHolder; a null file
		/// just yields null.
		/// </summary>
		public static object GetRoot(IFile file)
		{
			return file != null ?
			       ((ISessionPropertiesHolder)file).GetSessionProperty(FileSessionProperty) :
			       null;
		}

		public static void SetRoot(IFile file, object root)
		{
			if (file != null)
				((ISessionPropertiesHolder)file).SetSessionProperty(FileSessionProperty, root);
			System.Diagnostics.Debug.WriteLine(string.Format("SetRoot - to {0}null", (root != null ? "not " : "")));
		}

		public override bool IsOpen(IFile file)
		{
			return GetRoot(file) != null;
		}

		public override void Open(IFile file, IProgressMonitor monitor)
		{
			string message = SOXPlugin.Message.GetString("FileManager.Open");
			using (IXTADOR.AM.Core.Runtime.ProgressMonitors.DisposableTask task = ProgressMonitor.Task(monitor, message, 100))
			{
				object root = DoOpen(file);
				// A null parse result leaves any existing root in place.
				if (root == null)
					return;

				if (IsOpen(file))
				{
					// The earlier root is closed first, so its close hooks run and its link back
					// to the file is cleared before the new root replaces it.
					Close(file, ProgressMonitor.SubMonitorFor(monitor, 25));
				}
				OnBeforeOpen(file);
				SetFile(root, file);
				storingRoot = true;
				try { SetRoot(file, root); }
				finally { storingRoot = false; }
System.Diagnostics.Debug.WriteLine("Open - before OnAfterOpen");
				OnAfterOpen(file);
			}
		}

		public override void Close(IFile file, IProgressMonitor monitor)
		{
			string message = SOXPlugin.Message.GetString("FileManager.Close");
			using (IXTADOR.AM.Core.Runtime.ProgressMonitors.DisposableTask task = ProgressMonitor.Task(monitor, message, 100))
			{
				object root = GetRoot(file);
				if (root != null)
				{
					OnBeforeClose(file);
					SetFile(root, null);
					SetRoot(file, null);
					OnAfterClose(file);
				}
			}
		}

		public override object GetAliasRoot(IFile file)
		{
			return GetRoot(file);
		}

		public override string GetXPathFromObject(IFile file, object target)
		{
			object root = GetRoot(file);
			string id = root != null ? DoGetId(file, target) : null;
			return id != null ? string.Format(XPathFromObjectFormat, id) : null;
		}

		public override object GetObjectFromXPath(IFile file, string xpath)
		{
			// Example: "//[@Id='R-7']" gives the id R-7. The lazy group, together with the
			// anchored "']" ending, also gets back an id that itself contains a quote and a
			// bracket.
			Match match = ObjectFromXPathRegex.Match(xpath);
			Group g = match.Success ? match.Groups["id"] : null;
			string id = g != null && g.Success ? g.Value : null;
			if (id == null)
				return null;
			// Resolving an XPath opens the file on demand, so a lookup may parse the file from
			// disk.
			if (! IsOpen(file))
				Open(file, ProgressMonitor.Associated(file));
			object root = GetRoot(file);
			return root != null ? DoGetObject(file, id) : null;
		}

		protected virtual object DoOpen(IFile file)
		{
			return null;
		}

		protected virtual object DoGetObject(IFile file, string id)
		{
			return null;
		}

		protected virtual string DoGetId(IFile file, object target)
		{
			return null;
		}
	}
}
