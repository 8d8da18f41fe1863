/*
 * Code-behind for the favourites page; its constructor only builds the layout declared in the
 * page's XAML markup.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Resources;
using Tequila.Phone.System.Extensions;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Application.Helpers;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class FavouritePage : PhoneApplicationPage
	{
		public FavouritePage()
		{
			InitializeComponent();
		}
	}
}
