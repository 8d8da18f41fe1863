/*
 * Code-behind for the application's main page, a PhoneApplicationPage whose constructor does
 * nothing beyond InitializeComponent, which builds the visual tree declared in the page's XAML
 * markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Phone.Controls;
using Tequila.Phone.Extensions;
using Microsoft.Phone.Shell;
using System.Resources;
using System.Windows.Controls;
using Entities = Dravaza.WOTAssistant.Domain;
using Tequila.Phone.Infrastructure;
using Dravaza.WOTAssistant.Localization.Global;
using Dravaza.WOTAssistant.Core.Design.DesignTime.Data;
using Dravaza.WOTAssistant.Domain.Design.DesignTime;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class MainPage : PhoneApplicationPage
	{
		public MainPage()
		{
			InitializeComponent();
		}
	}
}
