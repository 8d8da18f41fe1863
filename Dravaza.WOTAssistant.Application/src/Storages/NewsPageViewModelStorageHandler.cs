/*
 * Keeps the news page's current cluster in phone state and restores it after activation; the base
 * configuration identifies the page by display name.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="NewsPageViewModel"/>.
    /// </summary>
    public class NewsPageViewModelStorageHandler : ScreenStorageHandler<NewsPageViewModel>
    {
        public override void Configure()
        {
            base.Configure();
            this.Property(x => x.CurrentCluster).InPhoneState().RestoreAfterActivation();
        }
    }
}
