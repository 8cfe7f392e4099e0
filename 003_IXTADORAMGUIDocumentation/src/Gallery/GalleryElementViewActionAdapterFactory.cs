/*
 * Builds a GalleryElementViewActionsAdapter around the requested object when it is a
 * GalleryElement, on top of a session-property factory base given the property name and adapter
 * type.
 */
using System;
using IXTADOR.AM.Core.Runtime;
using IXTADOR.AM.Core.Runtime.Properties;
using IXTADOR.AM.Core.Documentation.Gallery;

namespace IXTADOR.AM.GUI.Documentation.Gallery
{
  public class GalleryElementViewActionAdapterFactory : SessionPropertyAdapterFactory
  {
    public GalleryElementViewActionAdapterFactory(string propertyName, Type adapterType)
        : base (propertyName, adapterType) { }

    protected override object CreateAdapter(object adaptableObject, Type adapterType)
    {
      if (adaptableObject is GalleryElement)
      {
        return new GalleryElementViewActionsAdapter(adaptableObject as GalleryElement);
      }

      // Any other object gets no adapter, so the caller receives null.
      return null;
    }
  }
}
