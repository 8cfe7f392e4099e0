// Stand-in for the workbench host: process-model namespaces the plug-ins import but take no type from.
namespace IXTADOR.AM.Core.ProcessModel { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.ProcessModel.Utilities { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.Serialization { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.EPM { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.EPM.Grouping { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Behavior { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.BPMNDiagrams { internal static class NamespaceMarker { } }
namespace IXTADOR.AM.Core.Resources.ProcessModel.BPObjects.BPMN.Data { internal static class NamespaceMarker { } }
