/*
 * Base for items in a gallery tree, holding a parent folder, a file system location and a display
 * label. The label is computed when an element is built or its location changes. It first looks up
 * a message keyed on the location relative to the gallery root, then falls back to the file name
 * without its extension.
 */
using System;

using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Themes;

using IXTADOR.AM.Core.Runtime.Properties;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
	public abstract class GalleryElement : SessionPropertiesPlatformObject, ICloneable
	{
		private GalleryFolder parent;
		private IPath location;
		private string label;

		/// <summary>
		/// Copies the fields as they stand, so the label is taken over rather than recomputed.
		/// </summary>
		public GalleryElement(GalleryElement other)
		{
			parent = other.parent;
			location = other.location;
			label = other.label;
		}

		public GalleryElement(GalleryFolder parent, string location)
			: this(parent, new Path(location))
		{
		}

		public GalleryElement(GalleryFolder parent, IPath location)
		{
			this.parent = parent;
			this.location = location;
			InitLabel();
		}

		protected virtual void InitLabel()
		{
			label = null;
			if (this.Location == null)
				return;

			IPath location = Location;
			GalleryRoot root = Root;
			if (root != null)
				location = location.RelativeTo(root.Location);

			string tmpLabel = "GalleryLabel." + location.ToString();
			label = DocumentationPlugin.Message.GetString(tmpLabel);

			if (label == null)
			{
				string l2 = location.LastSegment;

				// Example: "intro.html" with extension "html" keeps its first 10 - 4 - 1 = 5
				// characters, giving "intro".
				string ext = location.FileExtension;
				if (ext != null)
					l2 = l2.Substring(0, l2.Length - ext.Length - 1);

				label = l2;
			}
		}

		public virtual string Label
		{
			get { return label; }
			set { label = value; }
		}

		public virtual GalleryFolder Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		/// <summary>
		/// Walks up the parent folders and returns the first GalleryRoot, or null if none lies
		/// above this element.
		/// </summary>
		public virtual GalleryRoot Root
		{
			get
			{
				GalleryFolder folder = Parent;
				while (folder != null)
				{
					if (folder is GalleryRoot)
						return (GalleryRoot)folder;

					folder = folder.Parent;
				}
				return null;
			}
		}

		public virtual IPath Location
		{
			get { return location; }
			set
			{
				location = value;

				InitLabel();

				this.Root.OnElementModified(this);
			}
		}

		#region ICloneable Members

		public abstract object Clone();

		#endregion
	}
}
