namespace IXTADOR.AM.Core.Documentation.Gallery
{
	using System;
	using System.IO;
	using System.Collections.Generic;

	using IXTADOR.AM.Core.Runtime;
	using Path = IXTADOR.AM.Core.Runtime.Path;

	/// <summary>
	/// Implements the model of the head folder in a <see cref="KTGallery"/>
	/// that shows its children as registered file types in the declared priority.
	/// </summary>
	public class GalleryDefaultsHeadFolder : GalleryHeadFolder
	{
		#region Constants

		/// <summary>
		/// The file name for the default mapping definition.
		/// </summary>
		public const string DefaultMappingFileName = "Mapper File";

		/// <summary>
		/// The file name for the default document doclet.
		/// </summary>
		public const string DefaultDocletFileName = "Doclet";

		/// <summary>
		/// The name of the default document section template.
		/// </summary>
		public const string DefaultSectionFileName = "Section";

		/// <summary>
		/// The name of the default document template.
		/// </summary>
		public const string DefaultTemplateFileName = "Export Template";

		#endregion
	
		#region Static defs

		/// <summary>
		/// This holds exact file names with extension, such as "Section.rtf"; only these names are
		/// shown in a defaults head folder.
		/// </summary>
		private static readonly List<string> fileNamesAccepted;

        /// <summary>
        /// Default cctor
        /// </summary>
		static GalleryDefaultsHeadFolder()
		{
			// defines the default document type tables supported by ktGallery
			string delimtedList =
				DefaultDocletFileName + ".rtf|" +
				DefaultSectionFileName + ".rtf|" +
				DefaultMappingFileName + ".mapping|" +
				DefaultTemplateFileName + ".doc|" +
				DefaultTemplateFileName + ".dot|" +
				DefaultTemplateFileName + ".docx|" +
				DefaultTemplateFileName + ".dotx";
			// This gives seven names: one for each of the doclet, section and mapping files, and
			// four template variants (.doc, .dot, .docx, .dotx).
			string[] fileNames = delimtedList.Split('|');
			GalleryDefaultsHeadFolder.fileNamesAccepted = new List<string>();
			for (int i = 0, size = fileNames.Length; i < size; i++)
			{
				fileNamesAccepted.Add(fileNames[i]);
			}
		}

		#endregion

		#region ctors

		/// <summary>
		/// Initializes the instance of the <b>PredeciscionsDefaultHeadFolder</b> with the specified settings.
		/// </summary>
		/// <param name="parent">the parent folder</param>
		/// <param name="location">the root location in the file system</param>
		public GalleryDefaultsHeadFolder(GalleryFolder parent, string location, string filter)
			: this(parent, new Path(location), filter)
		{
		}

		/// <summary>
		/// Initializes the instance of the <b>PredeciscionsDefaultHeadFolder</b> with the specified settings.
		/// </summary>
		/// <param name="parent">the parent folder</param>
		/// <param name="location">the root location in the file system</param>
		public GalleryDefaultsHeadFolder(GalleryFolder parent, IPath location, string filter)
			: base(parent, location, filter)
		{
		}

		#endregion

		#region
		/// <summary>
		/// Searches in the head folder direcrory for the predecisions sub directory.
		/// If found it searchs for all visible files with the predecisions types
		/// and adds them to the file controller.
		/// </summary>
		protected override void Init()
		{
			// clear old values
			Clear();

			// no location no work
			if (Location == null) return;

			// select the predecisions directory
			DirectoryInfo directory = new DirectoryInfo(this.Location.ToOSString());

			// get all predecision files
			string[] fileFilters = (this.filter != null) ? this.filter.Split('|') : new string[] { "*.*" };
			// Only files directly in the folder are listed. A file that matches two filters is
			// added twice.
			for (int i = 0, size = fileFilters.Length; i < size; i++)
			{
				foreach (FileInfo file in directory.GetFiles(fileFilters[i]))
				{
					// First we need to check if the file is a hidden file, and if so don't operate with
					// this file.
					if ((File.GetAttributes(file.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden)
					{
						// The name must match exactly, so a file like "Section copy.rtf" is
						// skipped even when the filter lets it through.
						if (fileNamesAccepted.Contains(file.Name))
						{
							// parse the mapping file for changes
							if (file.Extension == ".mapping")
							{
								GalleryMappingFile mappingFile = new GalleryMappingFile(this, file.FullName);
								// The mapping is read before AddChild so that OnElementAdded
								// already sees its content.
								mappingFile.Read();
								AddChild(mappingFile);
							}
							else
							{
								// add the file to the controller
								GalleryFile kFile = new GalleryFile(this, file.FullName);
								AddChild(kFile);
							}
						}
					}
				}
			}
		}
		#endregion
		
		#region GalleryHeadFolder overridables

		/// <summary>
		/// Checks whether the head folder should accept the specified file with <paramref name="fileName"/> as child.
		/// </summary>
		/// <param name="fileName">the filename to be checked</param>
		/// <returns><b>True</b> if the file can be handled from the <b>HeadFolderModel</b>; otherwise <b>false</b>.</returns>
		public override bool AcceptsFileAsChild(string fileName)
		{
			if (fileName == null)
			{
				return false;
			}

			// check for trusted filenames
			Path path = new Path(fileName);
			// Only the exact file name decides; the extension filter of the base class is not used
			// here, and folders are not accepted.
			if (fileNamesAccepted.Contains(path.LastSegment))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// News a new element is added, check whether it's the predecisions default doclet or template file and store it for later use in the
		/// document generation.
		/// </summary>
		/// <param name="element">thew new element</param>
		public override void OnElementAdded(GalleryElement element)
		{
			GalleryFile jungoElement = element as GalleryFile;
			if (jungoElement == null) return;

			// The extension is dropped, so "Export Template.docx" and "Export Template.dot" both
			// set the default template. The last one added wins.
			string label = jungoElement.Location.RemoveFileExtension().LastSegment;
			if (label == DefaultMappingFileName)
			{
				GalleryRoot.DefaultMappingFile = jungoElement;
			}
			else if (label == DefaultSectionFileName)
			{
				GalleryRoot.DefaultSectionFile = jungoElement;
			}
			else if (label == DefaultTemplateFileName)
			{
				GalleryRoot.DefaultTemplateFile = jungoElement;
			}
			else if (label == DefaultDocletFileName)
			{
				GalleryRoot.DefaultDocletFile = jungoElement;
			}

			// send message
			base.OnElementAdded(element);
		}

		#endregion
	}
}
