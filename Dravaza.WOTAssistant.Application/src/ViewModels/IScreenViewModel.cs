/*
 * Defines a screen view model that can refresh and clear, plus a typed variant holding a model
 * replaced through Update.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
	public interface IScreenViewModel
	{
		void Refresh();
		void Clear();
    }

	public interface IScreenViewModel<T> : IScreenViewModel
    {
        T Model { get; }
        
        void Update(T model, bool forceRefresh = false);
    }
}
