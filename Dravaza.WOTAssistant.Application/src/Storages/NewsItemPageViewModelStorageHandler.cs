/*
 * Adds the news item page's current item GUID to phone state, restored after activation, on top of
 * the base storage keyed by display name.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the news item page.
    /// </summary>
    public class NewsItemPageViewModelStorageHandler : ScreenStorageHandler<NewsItemPageViewModel>
    {
        public override void Configure()
        {
            base.Configure();
            this.Property(x => x.CurrentItemGuid).InPhoneState().RestoreAfterActivation();
        }
    }
}
