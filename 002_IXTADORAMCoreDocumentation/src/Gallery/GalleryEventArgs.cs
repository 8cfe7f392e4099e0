/*
 * Event argument types for the gallery: one carries the single element an event concerns, the
 * other carries both the root's previous and new location so handlers can compare the two paths.
 */
using System;
using IXTADOR.AM.Core.Runtime;

namespace IXTADOR.AM.Core.Documentation.Gallery
{
    public class GalleryEventArgs : EventArgs
    {
        public GalleryElement Element;
        public GalleryEventArgs(GalleryElement element)
        {
            Element = element;
        }
    }

    public class GalleryRootLocationChangedEventArgs : EventArgs
    {
        public IPath OldLocation;
        public IPath NewLocation;

        public GalleryRootLocationChangedEventArgs(IPath oldLocation, IPath newLocation)
        {
            OldLocation = oldLocation;
            NewLocation = newLocation;
        }
    }
}
