// Stand-in for the TX Text Control .NET library: the DocumentServer namespaces, which callers import
// but take nothing from; each needs one type to exist.
namespace TXTextControl.DocumentServer.Formatting
{
    internal static class NamespaceAnchor { }
}

namespace TXTextControl.DocumentServer.GUI
{
    internal static class NamespaceAnchor { }
}
