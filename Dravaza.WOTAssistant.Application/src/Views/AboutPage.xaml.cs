/*
 * Code-behind for the about page; its constructor only builds the layout declared in the page's
 * XAML markup.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Tequila.Phone.Extensions;
using Microsoft.Phone.Shell;
using System.Resources;
using Tequila.Phone.System.Extensions;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class AboutPage : PhoneApplicationPage
	{
		public AboutPage()
		{
			InitializeComponent();
		}
	}
}
