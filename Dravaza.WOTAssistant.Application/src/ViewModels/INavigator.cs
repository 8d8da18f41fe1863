/*
 * Lets a view model be given a Caliburn.Micro navigation service.
 */
using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface INavigator
    {
        INavigationService NavigationService { get; set; }
    }
}
