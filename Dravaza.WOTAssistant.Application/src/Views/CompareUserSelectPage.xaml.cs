/*
 * Code-behind for the compare user selection page; its constructor just runs InitializeComponent.
 */
using Microsoft.Phone.Controls;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class CompareUserSelectPage : PhoneApplicationPage
	{
		public CompareUserSelectPage()
		{
			InitializeComponent();
		}
	}
}
