/*
 * Code-behind for a user control; construction does nothing beyond InitializeComponent.
 */
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Views.Profile
{
	public partial class GeneralStatisticsView : UserControl
	{
		public GeneralStatisticsView()
		{
			InitializeComponent();
		}
	}
}
