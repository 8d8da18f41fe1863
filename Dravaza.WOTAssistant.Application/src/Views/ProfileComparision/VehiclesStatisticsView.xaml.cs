/*
 * Code-behind for a comparison user control, built solely through InitializeComponent call.
 */
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Views.ProfileComparision
{
	public partial class VehiclesStatisticsView : UserControl
	{
		public VehiclesStatisticsView()
		{
			InitializeComponent();
		}
	}
}
