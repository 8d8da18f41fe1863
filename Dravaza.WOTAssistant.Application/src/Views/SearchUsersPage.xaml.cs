/*
 * Page code-behind whose key handler moves focus to the page on Enter.
 */
using System.Windows.Input;
using Microsoft.Phone.Controls;

namespace Dravaza.WOTAssistant.Application.Views
{
	public partial class SearchUsersPage
	{
		public SearchUsersPage()
		{
			InitializeComponent();
		}

		private void OnSearchTextBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Only Enter is handled; every other key is left alone.
			if (e.Key == Key.Enter)
			{
				Focus();
			}
		}
	}
}
