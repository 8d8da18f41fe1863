/*
 * Code-behind for a comparison user control; its constructor only calls InitializeComponent.
 */
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Views.ProfileComparision
{
	public partial class GeneralStatisticsView : UserControl
	{
		public GeneralStatisticsView()
		{
			InitializeComponent();
		}
	}
}
