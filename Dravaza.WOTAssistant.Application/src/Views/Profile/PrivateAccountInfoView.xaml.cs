/*
 * Code-behind for a user control; its constructor just runs InitializeComponent.
 */
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Views.Profile
{
	public partial class PrivateAccountInfoView : UserControl
	{
		public PrivateAccountInfoView()
		{
			InitializeComponent();
		}
	}
}
