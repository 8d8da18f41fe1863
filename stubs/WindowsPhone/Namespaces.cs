// Stand-ins for Silverlight namespaces that the app only imports (App.xaml.cs, the profile page's view
// model): each holds only an anchor, so that its using directive compiles.
namespace System.Windows.Ink
{
    internal static class NamespaceAnchor
    {
    }
}

namespace System.Windows.Media.Animation
{
    internal static class NamespaceAnchor
    {
    }
}

namespace System.Windows.Resources
{
    internal static class NamespaceAnchor
    {
    }
}

namespace System.Net.Browser
{
    internal static class NamespaceAnchor
    {
    }
}
