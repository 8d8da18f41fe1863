/*
 * Code-behind for a user control whose constructor only calls InitializeComponent.
 */
using System.Windows.Controls;

namespace Dravaza.WOTAssistant.Application.Views.Profile
{
	public partial class ExperienceSummaryView : UserControl
	{
		public ExperienceSummaryView()
		{
			InitializeComponent();
		}
	}
}
