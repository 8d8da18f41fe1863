using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Tequila.Phone.Reactive.Extensions;
using Tequila.Phone.Sharing.Extensions;
using Tequila.Phone.System.Extensions.IO;
using Dravaza.WOTAssistant.Application.Helpers;
using Dravaza.WOTAssistant.Application.Helpers.ScreenShotBuilder;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;

namespace Dravaza.WOTAssistant.Application.Views.Profile
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Phone app")]
	public partial class ProfilePage
	{
		/// <summary>
		/// Two-way bound to the view model's ScreenShotName; setting it here hands the saved file
		/// name on for sharing.
		/// </summary>
		public static readonly DependencyProperty ScreenShotNameProperty = DependencyProperty.Register(
			"ScreenShotName", typeof(string), typeof(ProfilePage), null);

		/// <summary>
		/// Two-way bound to the view model's IsBusy, so the busy indicator follows the shot job.
		/// </summary>
		public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
			"IsBusy", typeof(bool), typeof(ProfilePage), null);

		/// <summary>
		/// Bound one-way to the list's ScrollViewer.VerticalOffset by ScrollBottom; each change
		/// tries to start the shot timer.
		/// </summary>
		public static readonly DependencyProperty ListVerticalOffsetProperty = DependencyProperty.Register(
			"ListVerticalOffset", typeof(double), typeof(ProfilePage), new PropertyMetadata(OnListVerticalOffsetChanged));

		/// <summary>
		/// Seconds to wait after scrolling so the scrolled-in content is rendered before capture.
		/// </summary>
		private const double ScrollContentSupposedRenderTime = 2;

		/// <summary>
		/// Static so the static change callback can read it; set by Share, cleared on the first
		/// tick so later offset changes start nothing.
		/// </summary>
		private static bool _isTimerValid;
		/// <summary>
		/// Static and replaced by each new page instance; the tick handler belongs to the last
		/// constructed page.
		/// </summary>
		private static DispatcherTimer _timer;
		private ProfileShotBuilder _screenShotBuilder;
		/// <summary>
		/// Set by the back key; the next tick still saves the file but does not publish its name.
		/// </summary>
		private bool _isCanceledByBack;

		public ProfilePage()
		{
			InitializeComponent();

			var binding = new Binding
			        {
			        	BindsDirectlyToSource = true,
			        	Mode = BindingMode.TwoWay,
			        	Path = new PropertyPath("ScreenShotName")
			        };
			SetBinding(ScreenShotNameProperty, binding);

			binding = new Binding
			    {
			    	BindsDirectlyToSource = true,
			    	Mode = BindingMode.TwoWay,
			    	Path = new PropertyPath("IsBusy")
			    };
			SetBinding(IsBusyProperty, binding);

			// One-shot in practice: each tick path stops the timer.
			_timer = new DispatcherTimer
			     {
			     	Interval = TimeSpan.FromSeconds(ScrollContentSupposedRenderTime)
			     };
			_timer.Tick += OnTimerTick;
		}

		public event EventHandler<EventArgs> PrivateItemSelected;

		public event EventHandler<EventArgs> PrivateItemUnselected;

		public double ListVerticalOffset
		{
			get { return (double)GetValue(ListVerticalOffsetProperty); }
			set { SetValue(ListVerticalOffsetProperty, value); }
		}

		public string ScreenShotName
		{
			get { return GetValue(ScreenShotNameProperty) as string; }
			set { SetValue(ScreenShotNameProperty, value); }
		}

		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}

		public void Share(object sender, EventArgs eventArgs)
		{
			// We need to show user, that we are working on screenshot preparation
			// Here we just need to set the busy indicator
			//
			// NOTE: after it we need to listen for a binded VerticalOffset property changing
			//       it will be changed immediately after we will scroll the user control to the bottom
			IsBusy = true;

			// Find selected Panorama item, create screen shot generator
			var item = (PanoramaItem)StatisticsPanorama.SelectedItem;
			_screenShotBuilder = new ProfileShotBuilder(item);

			// This is one more workaround about content scroll rendering problem in the Silverlight for Windows Phone
			//
			// Silverlight for Windows Phone doesn't render content in the partially scrolled viewer
			// So, this won't work: <ScrollViewer CacheMode="BitmapCache" ScrollViewer.VerticalScrollBarVisibility="Hidden">
			//
			// This neither: LargeScroll +/- SmallScroll
			//
			// We need to scroll content to the bottom and wait a bit while it will be rendered
			// To know about the moment whan scrolling is completed we use binding to VerticalOffset of the ScrollViewer
			// It will be changed when we will invoke ScrollIntoView
			_isTimerValid = true;
			_screenShotBuilder.ScrollBottom(this, ListVerticalOffsetProperty, StartShotJob);
		}

		/// <summary>
		/// Static because dependency property callbacks are static; it routes through the shared
		/// timer state.
		/// </summary>
		private static void OnListVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			StartShotJob();
		}

		/// <summary>
		/// Builds a fresh builder for the currently selected item rather than reusing the one from
		/// Share.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			_isTimerValid = false;
			var selectedItem = (PanoramaItem)StatisticsPanorama.SelectedItem;
			using (Stream s = new ProfileShotBuilder(selectedItem).Build())
			{
				string fileName = new WotaScreenShotFileNameBuilder().Build();
				new FileRepository().Save(s, fileName);

				// After back was pressed the file is already saved, but ScreenShotName stays unset
				// so nothing is shared.
				if (_isCanceledByBack)
				{
					_isCanceledByBack = false;
					_timer.Stop();
					return;
				}

				ScreenShotName = fileName;
			}
			_timer.Stop();
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var panorama = sender as Panorama;
			if (panorama == null)
			{
				return;
			}

			// If index is equals to the private page index, fire events..
			var handler = panorama.SelectedIndex == 3 ? PrivateItemSelected : PrivateItemUnselected;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected override void OnBackKeyPress(CancelEventArgs e)
		{
			_isCanceledByBack = true;
			base.OnBackKeyPress(e);
		}

		/// <summary>
		/// Called both from the scroll-end callback and from offset changes; Start on a running
		/// timer keeps one pending tick.
		/// </summary>
		private static void StartShotJob()
		{
			if (_isTimerValid)
			{
				_timer.Start();
			}
		}
	}
}
