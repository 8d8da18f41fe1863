/*
 * Code-behind for the news page that only initializes its XAML components.
 */
namespace Dravaza.WOTAssistant.Application.Views
{
    using System.Windows;

    using global::Microsoft.Phone.Controls;

    public partial class NewsPage
    {
        public NewsPage()
        {
            this.InitializeComponent();
        }
    }
}
