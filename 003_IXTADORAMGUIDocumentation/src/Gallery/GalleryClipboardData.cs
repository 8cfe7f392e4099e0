/*
 * Puts a gallery element on the clipboard as its location path rather than the element itself, and
 * GetObject finds the element again by that path under the gallery root. A flag records whether
 * the element was cut or copied.
 */
using System;
using System.Windows.Forms;

using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Resources;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
    [Serializable]
    public class GalleryClipboardData
    {
        public GalleryClipboardData(GalleryElement element)
            : this(element, false)
        {
        }
        
        public GalleryClipboardData(GalleryElement element, bool cut)
        {
            this.cut = cut;
            path = null;
            SetObject(element);
        }
        
        public void SetObject(GalleryElement element)
        {
            // A null element leaves path null, so GetObject returns null.
            if (element == null) return;
            path = element.Location.ToOSString();
        }

        public GalleryElement GetObject()
        {
            if (path == null) return null;
            // The lookup uses the gallery tree as it is when GetObject is called, not as it was
            // when the data was created.
            return (GalleryRoot.Instance as GalleryFolder).FindElementByLocation(path);
        }
        
        public bool IsCut
        {
            get
            {
                return cut;
            }
        }
        
        /// <summary>
        /// Clipboard format name for this data.
        /// </summary>
        public static readonly string FormatName = "IXTADOR.AM.GUI.Documentation.GalleryClipboardData";
        
        protected bool cut;
        
        private string path;
    }
}
