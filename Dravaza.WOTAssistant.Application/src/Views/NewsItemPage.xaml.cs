/*
 * Code-behind for the news item page, which re-lays out its Container and Doc elements whenever
 * the device orientation changes, after the base class has handled the change.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Tequila.Phone.Extensions;
using Microsoft.Phone.Shell;
using System.Resources;
using Tequila.Phone.System.Extensions;
using Tequila.Phone.Reactive.Extensions;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class NewsItemPage : ApplicationPage
	{
		public NewsItemPage()
		{
			InitializeComponent();
		}

		protected override void OnOrientationChanged(OrientationChangedEventArgs e)
		{
			base.OnOrientationChanged(e);

			// Thickness is left, top, right, bottom: portrait gives 24 side margins with 32 on top
			// (72 for PortraitDown), landscape gives 72 sides (75 on the left for LandscapeRight),
			// and Doc keeps a 72 bottom content margin only in portrait; unknown values fall back
			// to the Portrait layout.
			switch (e.Orientation)
			{
				case PageOrientation.Portrait:
				case PageOrientation.PortraitUp:
					Container.Margin = new Thickness(24, 32, 24, 0);
					Doc.ContentMargin = new Thickness(0, 0, 6, 72);
					break;
				case PageOrientation.Landscape:
				case PageOrientation.LandscapeLeft:
					Container.Margin = new Thickness(72, 24, 72, 0);
					Doc.ContentMargin = new Thickness(0, 0, 6, 0);
					break;
				case PageOrientation.PortraitDown:
					Container.Margin = new Thickness(24, 72, 24, 0);
					Doc.ContentMargin = new Thickness(0, 0, 6, 72);
					break;
				case PageOrientation.LandscapeRight:
					Container.Margin = new Thickness(75, 24, 72, 0);
					Doc.ContentMargin = new Thickness(0, 0, 6, 0);
					break;
				default:
					Container.Margin = new Thickness(24, 32, 24, 0);
					Doc.ContentMargin = new Thickness(0, 0, 6, 72);
					break;
			}
		}
	}
}
