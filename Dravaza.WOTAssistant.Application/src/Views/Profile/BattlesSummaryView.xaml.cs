/*
 * Code-behind for a user control; its constructor only runs InitializeComponent.
 */
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Views.Profile
{
	public partial class BattlesSummaryView : UserControl
	{
		public BattlesSummaryView()
		{
			InitializeComponent();
		}
	}
}
