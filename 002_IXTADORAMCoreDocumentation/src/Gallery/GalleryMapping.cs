using System;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Documentation.Gallery.Transactions;
using IXTADOR.AM.Util;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
	/// <summary>
	/// A GalleryMapping is not part of the folder structure. It is associated with a GalleryMappingFile.
	/// All properties are read from this GalleryMappingFile. The methods
	/// "Mappings.Where(x => x.Type == currentType).Where(x => x.Path != currentPath)" and/or
	/// "Mappings.Where(x => x.Path == currentPath).Where(x => x.Type != currentType)" are used to
	/// verify the document that no inconsistence exists in the GalleryMappingFile.
	/// It has no Label and no Parent.
	/// </summary>
	public class GalleryMapping : GalleryElement
	{
		#region Constructors

		/// <summary>
		/// The parent mapping file is shared with the copy, not cloned.
		/// </summary>
		public GalleryMapping(GalleryMapping other) : base (other) 
		{
			this.type = other.Type;
			this.path = other.Path;
			this.parentMappingFile = other.ParentMappingFile;
		}

		/// <summary>
		/// This constructor is used by the GalleryMappingFile to establish a GalleryMapping list.
		///  It has no connection to a parent and no specified location.
		/// </summary>
		/// <param name="type">An unique type to identify this GalleryMapping.</param>
		/// <param name="path">The unique path this GalleryMapping is associated with.</param>
		public GalleryMapping(string type, IPath path) : this (type, path, null) { }

		/// <summary>
		/// The constructor determines the objet after the task is deleted or set to done.
		/// It's a substitution for a parent.
		/// </summary>
		/// <param name="type">An unique type to identify this GalleryMapping.</param>
		/// <param name="path">The unique path this GalleryMapping is bound to.</param>
		/// <param name="parent">The parent GalleryMappingsFile. Is needed to
		/// call the Gallery Rosot.</param>
		public GalleryMapping(string type, IPath path, GalleryMappingFile parent)
			: base (null, IXTADOR.AM.Core.Runtime.Path.Empty) 
		{
			this.type = type;
			this.path = path;
			this.parentMappingFile = parent;
		}
		#endregion

		#region Data Members

		private string type;						// The type is unique.
		private IPath path;
		private GalleryMappingFile parentMappingFile;

		#endregion

		#region Accessors

		/// <summary>
		/// This element has no Location in the folder structure.
		/// </summary>
		public override IPath Location
		{
			get
			{
				return IXTADOR.AM.Core.Runtime.Path.Empty;
			}
			set
			{
				// Setting a location is a programming error for a mapping; the value is rejected
				// by assertion.
				Assert.IsValid(false);
			}
		}

		public override GalleryRoot Root
		{
			get 
			{
				// The root is found through the mapping file's folder chain, since Parent is
				// always null here.
				var parentMappingFile = ParentMappingFile;
				if (parentMappingFile == null) return null;
				// Walks upward until a GalleryRoot is met; a file not attached under a root gives
				// null.
				for (var folder = parentMappingFile.Parent; folder != null; folder = folder.Parent) {
					if (folder is GalleryRoot) return (GalleryRoot) folder;
				}
				return null;
			}
		}

		/// <summary>
		/// Left empty because a mapping has no label.
		/// </summary>
		protected override void InitLabel ()
		{
		}
		#endregion
			
		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		public IPath Path
		{
			get { return path; }
			set { path = value; }
		}

		public GalleryMappingFile ParentMappingFile
		{
			get { return parentMappingFile; }
			set { parentMappingFile = value; }
		}

		/// <summary>
		/// A GalleryMapping has no parent in a folder structure. It should not be requested.
		/// The connection to a parent beloning to this GalleryMapping is established via the
		/// GalleryMappingFile and her parent.
		/// </summary>
		public override GalleryFolder Parent
		{
			get { return null; }
			// Assigning a parent is rejected, keeping Parent always null.
			set { Assert.IsValid(false); }
		}

		public override object Clone()
		{
			return new GalleryMapping (this);
		}
	}
}
