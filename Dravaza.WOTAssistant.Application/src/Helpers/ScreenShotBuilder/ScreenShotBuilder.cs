/*
 * Base for screenshot builders. The constructor loads a background image brush from a relative
 * resource path, unstretched and top-aligned. Each subclass implements Build to return an image
 * stream, or null, as ProfileCompareShotBuilder does when it cannot capture.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dravaza.WOTAssistant.Application.Helpers.ScreenShotBuilder
{
    public abstract class ScreenShotBuilder
    {
        protected const string ProfilePrintBackgroundUrl = "/Resources/Images/Backgrounds/ProfilePrintBackground.jpg";

        protected ImageBrush BackgroundImageBrush;

        protected ScreenShotBuilder()
        {
            var background = new ImageBrush
                                 {
                                     ImageSource = new BitmapImage(new System.Uri(ProfilePrintBackgroundUrl, System.UriKind.Relative)),
                                     Stretch = Stretch.None,
                                     AlignmentY = AlignmentY.Top,
                                 };

            BackgroundImageBrush = background;
        }

        public abstract Stream Build();
    }
}
