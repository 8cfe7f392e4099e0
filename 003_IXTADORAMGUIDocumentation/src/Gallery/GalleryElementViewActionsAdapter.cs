/*
 * Decides, for one gallery element, which view actions apply to it: whether it can be removed or
 * renamed, and which kinds of children it may receive. Each property checks the element's runtime
 * type. It then compares the element by reference against fixed GalleryRoot entries, such as the
 * default files and the head folders, so those built-in entries are refused. The folder-based
 * Accepts properties find the head folder above the target with GalleryHelpers.GetHeadFolder and
 * test which head folder it is. A null target makes every property false.
 */
#region Using directives

using System;
using System.IO;
using System.Windows.Forms;
using TXTextControl;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Resources;
using IXTADOR.AM.Core.Resources.Workspace;
using IXTADOR.AM.Core.Documentation;
using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.GUI.Editors;
using IXTADOR.AM.GUI.Helpers;
using IXTADOR.AM.GUI.Views;
using XPTable.Events;
using XPTable.Models;
using XPTable.Renderers;
using Path = IXTADOR.AM.Core.Runtime.Path;
using XPTable.Editors;
#endregion

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
	public class GalleryElementViewActionsAdapter
	{
		#region Data members

		private readonly GalleryElement targetObject;
		/// <summary>
		/// Key for this adapter, taken from the class's short type name.
		/// </summary>
		public static String adapterId = typeof(GalleryElementViewActionsAdapter).Name;

		#endregion

		#region Constructors

		public GalleryElementViewActionsAdapter( GalleryElement targetObject )
		{
			this.targetObject = targetObject;
		}

		#endregion
		#region Public methods

		public bool Removable
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				// Mappings are tested first, so a mapping is decided here before the file and
				// folder tests. It is removable unless its parent is the default mapping file.
				if( targetObject is GalleryMapping )
				{
					GalleryMapping targetMapping = targetObject as GalleryMapping;
					if( targetMapping == null || ( targetMapping.ParentMappingFile == GalleryRoot.DefaultMappingFile ) )
					{ return false; }
					else
					{ return true; }
				}
				if( targetObject is GalleryFile )
				{
					// The four default files are compared by reference and can never be removed.
					if( targetObject == GalleryRoot.DefaultDocletFile || targetObject == GalleryRoot.DefaultMappingFile
						|| targetObject == GalleryRoot.DefaultSectionFile || targetObject == GalleryRoot.DefaultTemplateFile )
					{ return false; }
					else
					{ return true; }
				}
				else if( targetObject is GalleryFolder )
				{
					// A head folder is a fixed top-level gallery folder, so only folders below it
					// can be removed.
					if( targetObject is GalleryHeadFolder )
					{ return false; }
					else
					{ return true; }
				}
				return true;
			}
		}

		public bool CanBeRenamed
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				// Uses the same file and folder rules as Removable. Mappings are tested last here
				// and can never be renamed.
				if( targetObject is GalleryFile )
				{
					if( targetObject == GalleryRoot.DefaultDocletFile || targetObject == GalleryRoot.DefaultMappingFile
						|| targetObject == GalleryRoot.DefaultSectionFile || targetObject == GalleryRoot.DefaultTemplateFile )
					{ return false; }
					else
					{ return true; }
				}
				else if( targetObject is GalleryFolder )
				{
					if( targetObject is GalleryHeadFolder )
					{ return false; }
					else
					{ return true; }
				}
				else if( targetObject is GalleryMapping )
				{
					return false;
				}
				return true;
			}
		}

		public bool AcceptsFolderChild
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				if( targetObject is GalleryFolder )
				{
					// Any folder whose head folder is known and is not DefaultsFolder accepts a
					// subfolder. A folder with no head folder is refused.
					GalleryHeadFolder head = GalleryHelpers.GetHeadFolder( targetObject );
					if( head == null || head == GalleryRoot.DefaultsFolder )
					{ return false; }
					else
					{ return true; }
				}
				else
				{ return false; }
			}
		}

		public bool AcceptsChildren
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				if( targetObject is GalleryFile )
				{
					// Among files, only mapping files accept children.
					if( targetObject is GalleryMappingFile )
					{ return true; }
					else
					{ return false; }
				}
				else if( targetObject is GalleryFolder )
				{
					// Unlike AcceptsFolderChild, this compares the target folder itself with
					// DefaultsFolder, not its head folder.
					if( targetObject == GalleryRoot.DefaultsFolder )
					{ return false; }
					else
					{ return true; }
				}
				else
				{ return false; }
			}
		}

		public bool AcceptsDoclet
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				if( targetObject is GalleryFolder )
				{
					GalleryHeadFolder head = GalleryHelpers.GetHeadFolder( targetObject );
					// The null test stops a folder with no head folder from matching if
					// DocletsFolder were also null. The next three properties follow the same
					// pattern for their own head folders.
					if( head != null && head == GalleryRoot.DocletsFolder )
					{ return true; }
					else
					{ return false; }
				}
				else
				{ return false; }
			}
		}

		public bool AcceptsMappingFile
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				if( targetObject is GalleryFolder )
				{
					GalleryHeadFolder head = GalleryHelpers.GetHeadFolder( targetObject );
					// True only inside the mapping files head folder.
					if( head != null && head == GalleryRoot.MappingFilesFolder )
					{ return true; }
					else
					{ return false; }
				}
				else
				{ return false; }
			}
		}

		public bool AcceptsSectionTemplate
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				if( targetObject is GalleryFolder )
				{
					GalleryHeadFolder head = GalleryHelpers.GetHeadFolder( targetObject );
					// True only inside the section templates head folder.
					if( head != null && head == GalleryRoot.SectionTemplatesFolder )
					{ return true; }
					else
					{ return false; }
				}
				else
				{ return false; }
			}
		}

		public bool AcceptsExportTemplate
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				if( targetObject is GalleryFolder )
				{
					GalleryHeadFolder head = GalleryHelpers.GetHeadFolder( targetObject );
					// True only inside the export templates head folder.
					if( head != null && head == GalleryRoot.ExportTemplatesFolder )
					{ return true; }
					else
					{ return false; }
				}
				else
				{ return false; }
			}
		}

		public bool AcceptsContentTemplates
		{
			get
			{
				if( targetObject == null )
				{ return false; }
				if( targetObject is GalleryFolder )
				{
					GalleryHeadFolder head = GalleryHelpers.GetHeadFolder( targetObject );
					// True only inside the content templates head folder.
					if( head != null && head == GalleryRoot.ContentTemplatesFolder )
					{ return true; }
					else
					{ return false; }
				}
				else
				{ return false; }
			}
		}

		#endregion


	}
}
