namespace Dravaza.WOTAssistant.Application.ViewModels
{
    /// <summary>
    /// Marks the view models of the application's pages.
    /// </summary>
    public interface IViewModel
    {
    }
}
