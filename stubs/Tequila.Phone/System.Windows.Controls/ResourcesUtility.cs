// Stand-ins for two helpers App.xaml.cs calls, owners unknown (like XhtmlUtility, kept here):
// ResourcesUtility.OverrideDefaultBrushes puts a theme's brushes over the phone's (no renderer here, and
// the theme file it names is not in the tree, so it does nothing), and MetroGridHelper.IsVisible shows an
// alignment grid over the pages (a debugging aid; kept as a flag).
namespace System.Windows.Controls
{
    public static class ResourcesUtility
    {
        public static void OverrideDefaultBrushes(Uri themeResources)
        {
        }
    }

    public static class MetroGridHelper
    {
        public static bool IsVisible { get; set; }
    }
}
