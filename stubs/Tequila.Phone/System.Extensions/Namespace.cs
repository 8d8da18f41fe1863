// Stand-in for the Tequila library's Tequila.Phone.System.Extensions namespace: the project imports it
// and uses none of its members, so it holds only this anchor.
namespace Tequila.Phone.System.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}
