/*
 * Exports the gallery root's whole mapping files folder. It also holds the list content and label
 * providers that the overwrite dialogs use. Export asks which files already in the destination may
 * be replaced. It then passes the mapping path context and the chosen list in a settings
 * dictionary to MappingFilesExporter and returns that exporter's result. ExportNoUserInterface
 * does the same with a list supplied by the caller. Both methods read
 * GalleryRoot.MappingFilesFolder at call time and return false when it is null.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Documentation.Gallery.Export;
using IXTADOR.AM.Core.Documentation.Gallery.Import;

using IXTADOR.AM.GUI.Dialogs;
using IXTADOR.AM.GUI.Viewers;
using IXTADOR.AM.GUI.Resources;
using IXTADOR.AM.GUI.Views;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Documentation;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	/// <summary>
	///	Manages the export of the GalleryMappingFilesFolder with a user interface.
	/// </summary>
	public class GuiMappingFilesFolderExporter
	{
		private readonly IPath destination;
		private readonly IPath docletsDestination;
		/// <summary>
		/// Handed unchanged to MappingFilesExporter under the MappingPathContext key; this class
		/// never reads it.
		/// </summary>
		private readonly Dictionary<string, string> mappingContext;

		/// <summary>
		/// Initializes a new instance of the GuiMappingFilesFolderExporter class.
		/// Constructs an exporter that will hande the exportation of a 
		/// GalleryMappingFilesFolder. Exports the doclets to the docletsDestination 
		/// and the mappingFiles to the destination.
		/// </summary>
		public GuiMappingFilesFolderExporter(IPath destination, IPath docletsDestination, Dictionary<string, string> mappingContext)
		{
			// Nothing is checked here. A null destination or docletsDestination fails only when an
			// export method calls ToOSString on it.
			this.destination = destination;
			this.docletsDestination = docletsDestination;
			this.mappingContext = mappingContext;
		}

		/// <summary>
		/// Perform the export with the appropriate user interface.
		/// </summary>
		public bool Export()
		{
			if (GalleryRoot.MappingFilesFolder == null)
				return false;

			GalleryMappingFile[] mappingFiles = GalleryRoot.MappingFilesFolder.MappingFiles;

			// The conflicts between the mapping files folder and the destination may come back
			// null. Both null and empty skip the dialog.
			string[] existing = GetAlreadyExistingMappingFiles(destination.ToOSString());
			string[] overWriteDoclets = null;

			if (existing != null && existing.Length > 0)
			{
				bool cancel = false;
				overWriteDoclets = SelectMappingFilesToOverwrite(existing, out cancel);
				// Unlike the single-file exporter, cancelling the choice here stops the export
				// with false.
				if (cancel) return false;
			}
			// The settings always receive a list, which is empty when nothing is to be
			// overwritten.
			if (overWriteDoclets == null) overWriteDoclets = new string[0];

			// The exporter takes its options from this dictionary by the two keys it defines. The
			// overwrite names are copied into a new List<string>.
			Dictionary<string, object> settings = new Dictionary<string, object>();
			settings[MappingFilesExporter.MappingPathContext] = mappingContext;
			settings[MappingFilesExporter.OverwriteMappingFiles] = new List<string>(overWriteDoclets);

			MappingFilesExporter mappingFilesExporter = new MappingFilesExporter(
				GalleryRoot.MappingFilesFolder.Location.ToOSString(),
				mappingFiles,
				destination.ToOSString(),
				docletsDestination.ToOSString(),
				settings
			);

			// Returns the exporter's own result rather than a fixed true.
			return mappingFilesExporter.Export();
		}

		/// <summary>
		/// Perform the export without the user interface.
		/// </summary>
		/// <param name="overwriteMappingFiles"></param>
		/// <returns></returns>
		public bool ExportNoUserInterface(string[] overwriteMappingFiles)
		{
			if (GalleryRoot.MappingFilesFolder == null) return false;

			GalleryMappingFile[] mappingFiles = GalleryRoot.MappingFilesFolder.MappingFiles;

			// A null list is treated as overwriting nothing.
			if (overwriteMappingFiles == null) overwriteMappingFiles = new string[0];

			Dictionary<string, object> settings = new Dictionary<string, object>();
			settings[MappingFilesExporter.MappingPathContext] = mappingContext;
			settings[MappingFilesExporter.OverwriteMappingFiles] = new List<string>(overwriteMappingFiles);

			MappingFilesExporter mappingFilesExporter = new MappingFilesExporter(
				GalleryRoot.MappingFilesFolder.Location.ToOSString(),
				mappingFiles,
				destination.ToOSString(),
				docletsDestination.ToOSString(),
				settings
			);

			return mappingFilesExporter.Export();
		}

		/// <summary>
		/// Returns the files in the destination that will be overwritten if this
		/// operation is performed.
		/// </summary>
		/// <param name="destination"></param>
		/// <returns>An array of alreadyExisting files that will be overwritten.</returns>
		public static string[] GetAlreadyExistingMappingFiles(string destination)
		{
			// Returns null when there is no mapping files folder. The third argument to the helper
			// is passed as null.
			string source = GalleryRoot.MappingFilesFolder != null ? GalleryRoot.MappingFilesFolder.Location.ToOSString() : null;
			if (source == null) return null;
			return IXTADOR.AM.Core.Documentation.Gallery.GalleryHelpers.FolderXCopy.GetFilesToOverwrite(source, destination, null);
		}

		private static string[] SelectMappingFilesToOverwrite(string[] existingMappingFiles, out bool cancel)
		{
			string title = DocumentationGuiPlugin.Message.GetString("Action.ExportFiles.OverwriteFiles.Title");
			string message = DocumentationGuiPlugin.Message.GetString("Action.ExportFiles.OverwriteFiles.Message");

			ListSelectionDialog dialog = new ListSelectionDialog(
				(object) existingMappingFiles,
				new FileContentProvider(),
				new FileLabelProvider(),
				title,
				message
			);
			// All conflicting files start selected, so accepting the dialog unchanged overwrites
			// them all.
			dialog.InitialSelection = existingMappingFiles;
			// Cancel sets the out flag and returns null. Otherwise the flag is cleared and only
			// the string items the user kept are returned, possibly none.
			if (dialog.ShowDialog() == DialogResult.Cancel)
			{
				cancel = true;
				return null;
			}
			object[] result = dialog.Result;
			List<string> selected = new List<string>();
			foreach (object target in result)
			{
				if (target is string)
				{
					selected.Add(target as string);
				}
			}
			cancel = false;
			return selected.ToArray();
		}
	}

	/// <summary>
	/// Supplies dialog rows directly from an array input. Arrays of string, IPath,
	/// GalleryMappingFile or GalleryMapping pass through as object[] by array covariance, and any
	/// other input yields no rows.
	/// </summary>
	internal class FileContentProvider : IStructuredContentProvider
	{
		public object[] GetElements(object inputElement)
		{
			if (inputElement is string[] || inputElement is IPath[] || inputElement is GalleryMappingFile[] || inputElement is GalleryMapping[]) return inputElement as object[];
			return new object[0];
		}

		/// <summary>
		/// Nothing is cached from the input, so input changes and disposal need no work.
		/// </summary>
		public void InputChanged(Viewer viewer, object oldInput, object newInput)
		{
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Image slot 0 serves file-like elements and slot 1 serves GalleryMapping. Both slots are
	/// loaded from the same descriptor, so they show the same icon.
	/// </summary>
	internal class FileLabelProvider : BaseImageListLabelProvider
	{
		public FileLabelProvider()
		{
			ImageList.Images.Add(ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Text-horizontalrule").CreateImage());
			ImageList.Images.Add(ImageDescriptor.FromXmlAttribute("", "ireg:WorkbenchIcons/Text-horizontalrule").CreateImage());
		}

		public override string GetText(object element)
		{
			if (element is string) return element as string;
			if (element is IPath) return (element as IPath).ToOSString();
			if (element is GalleryMappingFile) return (element as GalleryMappingFile).Location.ToOSString();
			if (element is GalleryMapping)
			{
				GalleryMapping gMap = element as GalleryMapping;
				// A mapping without a parent file fails this assertion before the label is built.
				IXTADOR.AM.Util.Assert.IsNotNull(gMap.ParentMappingFile);
				// For example, Type "Text" in a file labelled "Main" reads "Text [Main]".
				return gMap.Type + " [" + gMap.ParentMappingFile.Label + "]";
			}
			return base.GetText(element);
		}

		protected override int GetImageIndex(object element)
		{
			if (element is string) return 0;
			if (element is IPath) return 0;
			if (element is GalleryMappingFile) return 0;
			if (element is GalleryMapping) return 1;
			// -1 is returned for any other element type.
			return -1;
		}
	}
}
