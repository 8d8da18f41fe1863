/*
 * Marks a view model part that can be reset through Clear.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public interface IPartialViewModel
    {
        void Clear();
    }
}
