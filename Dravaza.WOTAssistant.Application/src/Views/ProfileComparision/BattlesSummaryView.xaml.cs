/*
 * Code-behind for the battles summary comparison control; its constructor only builds the
 * XAML-declared layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Dravaza.WOTAssistant.Application.Views.ProfileComparision
{
	public partial class BattlesSummaryView : UserControl
	{
		public BattlesSummaryView()
		{
			InitializeComponent();
		}
	}
}
