using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Dravaza.WOTAssistant.Application.Views.Profile;

namespace Dravaza.WOTAssistant.Application.Helpers.ScreenShotBuilder
{
	/// <summary>
	///     Creates completed screenshots for profile panorama
	/// </summary>
	public class ProfileShotBuilder : ScreenShotBuilder
	{
		private const string SummaryPanoramaItemName = "SummaryPanoramaItem";
		private const string RatingPanoramaItemName = "RatingPanoramaItem";
		private const string VehiclesPanoramaItemName = "VehiclesPanoramaItem";
		private const string SummaryViewControlName = "ProfileSummaryViewControl";
		private const string RatingsViewsControlName = "ProfileRatingsViewControl";
		private const string VehiclesViewControlName = "ProfileVehiclesViewControl";

		private const string SummaryMemberContainerName = "SummaryMemberContainer";
		private const string RatingsMemberContainerName = "RatingsMemberContainer";
		private const string VehiclesMemberContainerName = "VehiclesMemberContainer";

		private readonly UserControl _currentView;
		private readonly PanoramaItem _panoramaItem;

		private readonly Grid _memberControlContainer;
		private readonly ContentControl _panoramaItemHeader;

		/// <summary>
		/// Only the summary, rating and vehicles items are recognised by name; any other item
		/// leaves the view null, so Build returns null and ScrollBottom calls back at once.
		/// </summary>
		public ProfileShotBuilder(PanoramaItem item)
		{
			if (item == null)
			{
				throw new ArgumentException("panorama");
			}

			UserControl content = null;
			if (item.Name.Equals(SummaryPanoramaItemName, StringComparison.OrdinalIgnoreCase))
			{
				content = (UserControl)item.FindName(SummaryViewControlName);
				_memberControlContainer = (Grid)item.FindName(SummaryMemberContainerName);
			}
			else if (item.Name.Equals(RatingPanoramaItemName, StringComparison.OrdinalIgnoreCase))
			{
				content = (UserControl)item.FindName(RatingsViewsControlName);
				_memberControlContainer = (Grid)item.FindName(RatingsMemberContainerName);
			}
			else if (item.Name.Equals(VehiclesPanoramaItemName, StringComparison.OrdinalIgnoreCase))
			{
				content = (UserControl)item.FindName(VehiclesViewControlName);
				_memberControlContainer = (Grid)item.FindName(VehiclesMemberContainerName);
			}

			_currentView = content;
			_panoramaItem = item;

			// The second visual of the item is taken as its header presenter; with fewer than two
			// visuals the header is left alone.
			var visuals = new System.Collections.Generic.List<DependencyObject>(_panoramaItem.GetVisuals());
			if (visuals.Count > 1)
			{
				_panoramaItemHeader = (ContentControl)visuals[1];
			}
		}

		public override Stream Build()
		{
			if (_currentView == null)
			{
				return null;
			}

			// Header and padding are saved so the item can be put back after capture.
			string itemHeader = _panoramaItem.Header.ToString();
			Thickness padding = _panoramaItem.Padding;
			if (_memberControlContainer != null)
			{
				_memberControlContainer.Visibility = Visibility.Visible;
				_panoramaItem.Header = null;
				if (_panoramaItemHeader != null)
				{
					_panoramaItemHeader.Visibility = Visibility.Collapsed;
				}

				// Can paint it without padding.. :)
				_panoramaItem.Padding = new Thickness(0, 0, 0, 0);
			}

			_panoramaItem.UpdateLayout();

			// We need to set special source view user control size and set flag to provide an application with
			// information about current user.
			// It required for size auto calculation during the screenshot painting.

			double oldHeight = _currentView.DesiredSize.Height;
			// Measuring with unbounded height yields the full content height, not the on-screen
			// viewport height.
			_currentView.Measure(new Size(_currentView.DesiredSize.Width, int.MaxValue));
			_currentView.InvalidateMeasure();
			double newHeight = _currentView.DesiredSize.Height;

			double panoramaItemHeight = _panoramaItem.Height;
			// Grows the item by the content's extra height, e.g. 600 - 400 + 1500 = 1700.
			_panoramaItem.Height = _panoramaItem.Height - oldHeight + newHeight;
			_panoramaItem.UpdateLayout();

			// This is a grid container, which contains headers and _currentView
			// We need to colorize it to ensure, that there will not be any chess pattern on the screenshot, if it will be painted using transparant color
			var panoramaItemMainContainer = (Grid)_currentView.Parent;
			if (panoramaItemMainContainer == null)
			{
				return null;
			}

			// An opaque brush keeps transparent areas from showing a checker pattern in the image.
			panoramaItemMainContainer.Background = BackgroundImageBrush;

			// Now, we have resized _currentView....
			// And we need to obtain re-sized PanoramaItem...
			// It has title, and very important parameter - Width
			// Width will be used automatically!!! By ScreenShotMaker!!!
			var shotReadyPanoramaItem = (PanoramaItem)panoramaItemMainContainer.Parent;
			if (shotReadyPanoramaItem == null)
			{
				return null;
			}

			// The capture uses the item's actual size after the resize and layout pass above.
			Stream result = ScreenShotMakerHelper.CreateScreenShotStream(
				shotReadyPanoramaItem,
				(int) shotReadyPanoramaItem.ActualWidth,
				(int) shotReadyPanoramaItem.ActualHeight);

			// Restores the item after capture; on failure the stream is disposed before
			// rethrowing.
			try
			{
				_panoramaItem.Height = panoramaItemHeight;
				if (_memberControlContainer != null)
				{
					_memberControlContainer.Visibility = Visibility.Collapsed;
					_panoramaItem.Header = itemHeader;
					panoramaItemMainContainer.Background = null;
					if (_panoramaItemHeader != null)
					{
						_panoramaItemHeader.Visibility = Visibility.Visible;
					}

					_panoramaItem.Padding = padding;
				}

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

		/// <summary>
		///     Scrolls container to the bottom
		/// </summary>
		/// <param name="page">Page instance, where the binding will be set</param>
		/// <param name="listVerticalOffsetProperty">Page's dependency property to set the binding to</param>
		/// <param name="callback">Action to invoke after scroll will be completed</param>
		/// <remarks>
		///     This is one more workaround about content scroll rendering problem in the Silverlight for Windows Phone
		///     Silverlight for Windows Phone doesn't render content in the partially scrolled viewer
		///     So, this won't work: ScrollViewer CacheMode="BitmapCache" ScrollViewer.VerticalScrollBarVisibility="Hidden"
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Don't crash")]
		public void ScrollBottom(PhoneApplicationPage page, DependencyProperty listVerticalOffsetProperty, Action callback)
		{
			if (_currentView == null)
			{
				callback();
				return;
			}

			// Only a view with LayoutRoot containing vehiclesListBox gets scrolled; otherwise the
			// callback runs at once.
			var layoutRoot = (Grid)_currentView.FindName("LayoutRoot");
			if (layoutRoot == null)
			{
				callback();
				return;
			}

			var listBox = (ListBox)layoutRoot.FindName("vehiclesListBox");
			if (listBox == null)
			{
				callback();
				return;
			}

			// The list's first visual child is taken as its ScrollViewer.
			var scroll = (ScrollViewer)VisualTreeHelper.GetChild(listBox, 0);
			if (scroll == null)
			{
				callback();
				return;
			}

			bool fitsWithoutScrolling = false;
			try
			{
				// Template lookup may throw or differ; any failure counts as "needs scrolling".
				var root = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(scroll, 0), 0) as Panel;
				if (root != null)
				{
					var verticalScrollBar = root.FindName("VerticalScrollBar") as RangeBase;
					// A bar with zero range at zero means the list fits without scrolling, so the
					// capture can start immediately.
					fitsWithoutScrolling = verticalScrollBar != null
					               && Math.Abs(verticalScrollBar.Maximum) < 0.001
					               && Math.Abs(verticalScrollBar.Minimum) < 0.001
					               && Math.Abs(verticalScrollBar.Value) < 0.001;
				}
			}
			catch (Exception)
			{
				fitsWithoutScrolling = false;
			}

			if (fitsWithoutScrolling)
			{
				callback();
				return;
			}

			var binding = new Binding
			        {
			        	Source = scroll,
			        	Path = new PropertyPath("VerticalOffset"),
			        	Mode = BindingMode.OneWay
			        };
			// Binding before scrolling so the offset change from ScrollIntoView reaches the page
			// callback.
			page.SetBinding(listVerticalOffsetProperty, binding);

			int items = listBox.Items.Count;
			// Empty list: nothing to scroll to, so start at once.
			if (items == 0)
			{
				callback();
				return;
			}

			// Scrolling to the last item moves VerticalOffset, which starts the render-wait timer.
			listBox.ScrollIntoView(listBox.Items[items - 1]);
		}
	}
}
