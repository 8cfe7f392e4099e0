/*
 * Supplies adapters for gallery elements. Any GalleryElement gets one shared static instance per
 * adapter type, the workbench adapter or the clipboard retarget adapter. Any other object, or any
 * other adapter type, gets null.
 */
using System;

using IXTADOR.AM.Core.Documentation.Gallery;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.GUI.Model;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
    public class GalleryAdapterFactory : IAdapterFactory
    {
        /// <summary>
        /// Lists the two adapter types that GetAdapter can return.
        /// </summary>
        protected static readonly Type[] AdapterList = { typeof(IWorkbenchAdapter), typeof(IClipboardAdapter) };

        public Type[] GetAdapterList()
        {
            return AdapterList;
        }

        protected static readonly GalleryElementWorkbenchAdapter GalleryAdapter = new GalleryElementWorkbenchAdapter();
        public static readonly GalleryRetargetAdapter GalleryRetargetAdapter = new GalleryRetargetAdapter();

        /// <summary>
        /// Hands back the same static instance on every call, so the adapters must not keep
        /// per-element state.
        /// </summary>
        public object GetAdapter(object adaptableObject, Type adapterType)
        {
            if (adaptableObject is GalleryElement)
            {
                if (adapterType == typeof(IWorkbenchAdapter))
                    return GalleryAdapter;
                if (adapterType == typeof (IClipboardAdapter))
                    return GalleryRetargetAdapter;
            }
            return null;
        }
    }
}
