/*
 * Code-behind for the general summary comparison control; its constructor only builds the
 * XAML-declared layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Dravaza.WOTAssistant.Application.Views.ProfileComparision
{
	public partial class GeneralSummaryView : UserControl
	{
		public GeneralSummaryView()
		{
			InitializeComponent();
		}
	}
}
