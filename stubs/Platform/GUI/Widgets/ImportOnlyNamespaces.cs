// Stand-in for the workbench host: GUI namespaces that the plug-ins import but take no type from.
// A namespace exists for a using directive only when it holds a type, hence one marker each.
namespace IXTADOR.AM.GUI.BPMNUIExtensions { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Commands { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Contexts { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Controls { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Dialog { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.DnD { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Document { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.GalleryWidgets { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Graphical { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Helpers { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Images { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Jobs { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Navigator { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.OS { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Params { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.ProcessModel.ProcessModelNodes { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Properties { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Providers { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Utilities { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.WorkbenchActions { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Widgets { internal static class WidgetsNamespaceMarker { } }
namespace IXTADOR.AM.GUI.Workspace { internal static class WidgetsNamespaceMarker { } }
