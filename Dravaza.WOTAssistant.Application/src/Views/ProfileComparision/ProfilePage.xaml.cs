/*
 * Code-behind for the profile comparison panorama page, which can save a screenshot of the
 * selected panorama item. Share builds an image stream with ProfileCompareShotBuilder, saves it
 * under a generated file name through FileRepository, and publishes that name through
 * ScreenShotName unless Back was pressed meanwhile. ScreenShotName and IsBusy are two-way bound to
 * same-named properties of the page's DataContext, so values set here reach the view model. On
 * arrival the page trims matching entries from the back stack.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Tequila.Phone.Reactive.Extensions;
using Dravaza.WOTAssistant.Application.Helpers;
using Dravaza.WOTAssistant.Application.Helpers.ScreenShotBuilder;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Microsoft.Phone;
using System.ComponentModel;

namespace Dravaza.WOTAssistant.Application.Views.ProfileComparision
{
	public partial class ProfilePage : ApplicationPage
	{
		private ProfileCompareShotBuilder _profileCompareShotBuilder;
		/// <summary>
		/// Set by OnBackKeyPress and consumed by Share, which resets it and skips publishing the
		/// file name.
		/// </summary>
		private bool _isCanceledByBack;

		#region Dependency Properties.

		public static readonly DependencyProperty ScreenShotNameProperty =
			DependencyProperty.Register("ScreenShotName", typeof(string), typeof(ProfilePage), null);

		public string ScreenShotName
		{
			get { return GetValue(ScreenShotNameProperty) as string; }
			set { SetValue(ScreenShotNameProperty, value); }
		}
		public static readonly DependencyProperty IsBusyProperty =
			DependencyProperty.Register("IsBusy", typeof(bool), typeof(ProfilePage), null);
		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}
		#endregion

		public ProfilePage()
		{
			InitializeComponent();
			// A binding with no Source targets the DataContext; TwoWay makes assignments to the
			// page properties flow back to it.
			var binding = new Binding();
			binding.BindsDirectlyToSource = true;
			binding.Mode = BindingMode.TwoWay;
			binding.Path = new PropertyPath("ScreenShotName");
			SetBinding(ScreenShotNameProperty, binding);
			var binding2 = new Binding();
			binding2.BindsDirectlyToSource = true;
			binding2.Mode = BindingMode.TwoWay;
			binding2.Path = new PropertyPath("IsBusy");
			SetBinding(IsBusyProperty, binding2);
		}

		public void Share(object sender, EventArgs eventArgs)
		{
			#region Get current compare page
			IsBusy = true;

			var profileComparePage = (PanoramaItem)CompareRatingPanorama.SelectedItem;

			_profileCompareShotBuilder = new ProfileCompareShotBuilder(profileComparePage);

			using (var content = _profileCompareShotBuilder.Build())
			{
				var wotaFileNameBuilder = new WotaScreenShotFileNameBuilder();
				var fileName = wotaFileNameBuilder.Build();

				var fileRepository = new FileRepository();
				fileRepository.Save(content, fileName);

				// The file is already saved at this point; only the hand-off of its name to
				// ScreenShotName is skipped.
				if (_isCanceledByBack)
				{
					_isCanceledByBack = false;
					return;
				}

				ScreenShotName = fileName;
			}
			#endregion
		}
		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			ApplicationUtility.RemoveBackStackEntriesWhile(entry =>
				{
					// Entries without a source, and those of the profile or main page, satisfy the
					// removal predicate.
					if (entry == null || entry.Source == null) return true;

					var isAppropriate = entry.Source.OriginalString
					.StartsWith("/Views/Profile/ProfilePage.xaml", StringComparison.OrdinalIgnoreCase)
					|| entry.Source.OriginalString
					.StartsWith("/Views/MainPage.xaml", StringComparison.OrdinalIgnoreCase);

					return isAppropriate;
				});

			base.OnNavigatedTo(e);
		}
		protected override void OnBackKeyPress(CancelEventArgs e)
		{
			_isCanceledByBack = true;
			base.OnBackKeyPress(e);
		}
	}
}
