// Stand-ins for the Tequila library's namespaces that the project imports and takes no type from
// (Tequila.Phone.Extensions, Tequila.Phone.Reactive.Extensions, Tequila.Phone.System.Extensions,
// Tequila.Phone.Infrastructure.DataLoading, System.Observable.Extension): each holds only an anchor.
namespace Tequila.Phone.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Tequila.Phone.Reactive.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Tequila.Phone.System.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Tequila.Phone.Infrastructure.DataLoading
{
    internal static class NamespaceAnchor
    {
    }
}

namespace System.Observable.Extension
{
    internal static class NamespaceAnchor
    {
    }
}
