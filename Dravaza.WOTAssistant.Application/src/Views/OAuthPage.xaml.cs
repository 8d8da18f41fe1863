using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class OAuthPage : ApplicationPage
	{
		public OAuthPage()
		{
			InitializeComponent();
		}

		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
			// Back navigation leaves the stack untouched; leaving forward to anything but the
			// external app drops the two sign-in entries so Back does not return into the sign-in
			// flow.
			if (e.NavigationMode != NavigationMode.Back)
			{
				if (!e.Uri.IsAbsoluteUri
					|| (e.Uri.IsAbsoluteUri && !e.Uri.AbsoluteUri.Equals("app://external/", StringComparison.OrdinalIgnoreCase))
					)
				{
					var frame = (PhoneApplicationFrame)System.Windows.Application.Current.RootVisual;
					frame.RemoveBackEntry(); // app://external?parameters
					frame.RemoveBackEntry(); // login_success.html
				}
			}

			base.OnNavigatedFrom(e);
		}
	}
}
