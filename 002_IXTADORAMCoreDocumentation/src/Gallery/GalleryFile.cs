/*
 * A gallery element for a single file. It adds only a FileExtension shortcut over its location and
 * a Clone that uses the copy constructor.
 */
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
    public class GalleryFile : GalleryElement
    {
        #region public constructors

        public GalleryFile(GalleryFile other)
            : base(other)
        {
        }

        /// <summary>
        /// Converts the string location to a Path before passing it to the IPath constructor.
        /// </summary>
        public GalleryFile(GalleryFolder parent, string location)
            : this(parent, new Path(location))
        {
        }

        public GalleryFile(GalleryFolder parent, IPath location)
            : base(parent, location)
        {
        }

        #endregion
            
        #region public members

        public string FileExtension
        {
            get { return Location.FileExtension; }
        }

        public override object Clone()
        {
            return new GalleryFile(this);
        }

        #endregion

    }
}
