/*
 * Code-behind for a page whose constructor only calls InitializeComponent.
 */
using Microsoft.Phone.Controls;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class SharingOptionsPage
	{
		public SharingOptionsPage()
		{
			InitializeComponent();
		}
	}
}
