// Stand-in for the workbench host: namespaces that the plug-ins import but take no type from.
// A namespace exists for a using directive only when it holds a type, hence one marker each.
namespace IXTADOR.AM.Core.AMDOS.OperatingSystem { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Bag { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.BaseClass { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Diagnostics.Logging { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Params.Parameters { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.FileTypes { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.Generic { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.Impl.Workspace { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.Preferences { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.Properties { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.References { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.Resolutions { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.StructuredFile.Serialization { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.StructuredFile.Validation { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.Workspace.Manifest { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Runtime.Compare { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Runtime.Logging { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Runtime.Registry.Utility { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Themes { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.User { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Utilities { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Views { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Api.Data.Report { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.IO { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Util.Collections { internal static class NamespaceMarker { } }
