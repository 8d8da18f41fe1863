/*
 * Renders one profile comparison panel of a panorama to an image stream, enlarged so its whole
 * content appears. The constructor picks the view control that belongs to the panorama item by the
 * item's name. Build then removes the padding and grows the item to the view's full height. It
 * paints the shared background, captures the panorama item that holds the view through
 * ScreenShotMakerHelper, and restores the original layout.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Dravaza.WOTAssistant.Application.Helpers.ScreenShotBuilder
{
    public class ProfileCompareShotBuilder : ScreenShotBuilder
    {
        private const string SummaryPanoramaItemName = "SummaryComparePanoramaItem";
        private const string RatingPanoramaItemName = "RatingComparePanoramaItem";
        private const string VehiclesPanoramaItemName = "VehiclesComparePanoramaItem";

        private const string SummaryViewControlName = "ProfileCompareSummaryViewControl";
        private const string RatingsViewsControlName = "ProfileCompareRatingsViewControl";
        private const string VehiclesViewControlName = "ProfileCompareVehiclesViewControl";

        private readonly UserControl _currentView;
        private readonly PanoramaItem _panoramaItem;

        public ProfileCompareShotBuilder(PanoramaItem item)
        {
            if (item == null) 
                throw new ArgumentException("panorama");

            // Item names are compared case-insensitively. An unknown name leaves the view null,
            // and Build then returns null.
            UserControl currentView = null;
                if (item.Name.Equals(SummaryPanoramaItemName, StringComparison.OrdinalIgnoreCase))
                    currentView = (UserControl)item.FindName(SummaryViewControlName);
                else if (item.Name.Equals(RatingPanoramaItemName, StringComparison.OrdinalIgnoreCase))
                    currentView = (UserControl)item.FindName(RatingsViewsControlName);
                else if (item.Name.Equals(VehiclesPanoramaItemName, StringComparison.OrdinalIgnoreCase))
                    currentView = (UserControl)item.FindName(VehiclesViewControlName);

                _currentView = currentView;
                _panoramaItem = item;
        }

        public override Stream Build()
        {
            if (_currentView == null)
            {
                return null;
            }
            
            // The original padding and height are saved so the try block below can restore them
            // after capture.
            Thickness padding = _panoramaItem.Padding;
            _panoramaItem.Padding = new Thickness(0, 0, 0, 0);
            _panoramaItem.UpdateLayout();
            
            double defaultViewHeight = _currentView.DesiredSize.Height;
            // The int.MaxValue height bound lets DesiredSize report the view's full content height
            // rather than the space it was given.
            var size = new Size(_currentView.DesiredSize.Width, int.MaxValue);
            _currentView.Measure(size);
            _currentView.InvalidateMeasure();
            double newViewHeight = _currentView.DesiredSize.Height;

            double panoramaItemHeight = _panoramaItem.Height;
            // The item grows by the extra content height. Example: an item 800 high whose view was
            // desired at 600 with full content of 1400 becomes 800 - 600 + 1400 = 1600.
            _panoramaItem.Height = _panoramaItem.Height - defaultViewHeight + newViewHeight;
            _panoramaItem.UpdateLayout();

            var grid = (Grid)_currentView.Parent;

            if (grid == null)
            {
                return null;
            }

            // The background is applied only for the capture and cleared again below.
            _panoramaItem.Background = BackgroundImageBrush;

            // The capture target is the panorama item that holds the view's grid, reached through
            // Parent.
            var panoramaItem = (PanoramaItem)grid.Parent;
            if (panoramaItem == null)
            {
                return null;
            }

            // Width and height are truncated to whole pixels.
            var result = ScreenShotMakerHelper.CreateScreenShotStream(panoramaItem,
                                                                      (int)panoramaItem.ActualWidth,
                                                                      (int)panoramaItem.ActualHeight);

            // If restoring the layout throws while a stream exists, the stream is disposed and the
            // exception rethrown. With no stream, the exception is dropped and null is returned.
            try
            {
                _panoramaItem.Height = panoramaItemHeight;
                _panoramaItem.Padding = padding;
                _panoramaItem.Background = null;
                _panoramaItem.UpdateLayout();
            }
            catch
            {
                if (result != null)
                {
                    result.Dispose();
                    throw;
                }
            }

            return result;
        }
    }
}
