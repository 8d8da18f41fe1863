using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the <see cref="FavouritePageViewModel"/> storage.
    /// </summary>
    public class FavouritePageViewModelStorageHandler : UserSearchHistoryBasedViewModelBaseStorageHandler<FavouritePageViewModel>
    {
        public FavouritePageViewModelStorageHandler(IPhoneService phoneService)
            : base(phoneService)
        {
        }

        /// <summary>
        /// Represents the method called when the instance is activated.
        /// </summary>
        protected override void InstanceActivated(FavouritePageViewModel sender)
        {
        }
    }
}
