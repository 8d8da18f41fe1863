// Stand-in for the Caliburn.Micro.Extensions namespace (owner unknown): the project imports it and takes
// no type from it, so it holds only an anchor.
namespace Caliburn.Micro.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}
